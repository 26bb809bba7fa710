/*
 * WCF instance-context extension that carries a per-instance Hashtable of items. Current finds the
 * extension on the current operation's InstanceContext, or creates one and attaches it there.
 * Outside a WCF operation, Current returns a new, unattached object on each call, so items written
 * there are not kept.
 */
using System.Collections;
using System.ServiceModel;

namespace Quatevio.Ssp.Common.Log
{
    public class WcfInstanceContext : IExtension<InstanceContext>
    {
        private readonly IDictionary _items;

        private WcfInstanceContext()
        {
            _items = new Hashtable();
        }

        public IDictionary Items => _items;

        public static WcfInstanceContext Current
        {
            get
            {
                var instance = OperationContext.Current?.InstanceContext.Extensions.Find<WcfInstanceContext>();
                if (instance == null)
                {
                    instance = new WcfInstanceContext();
                    // With no OperationContext the Add is skipped, and the caller still gets a
                    // usable but short-lived instance.
                    OperationContext.Current?.InstanceContext.Extensions.Add(instance);
                }
                return instance;
            }
        }

        /// <summary>
        /// Attach and Detach are empty because the item table needs no setup or cleanup when the
        /// owner changes.
        /// </summary>
        public void Attach(InstanceContext owner) { }

        public void Detach(InstanceContext owner) { }
    }
}
