/*
 * Holds a one-time password and a device password and converts them to and from an XmlRoot element
 * with one child element for each.
 */
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnyWhere.AuthenticationMethods.Parameters
{
    public partial class AuthenticationMethodWithQuatevioRemoteSigningInformation : ConfigElement
    {
        public const string XmlRoot = "AuthenticationMethodWithQuatevioRemoteSigningInformation";

        private string otp;
        private string devicePassword;

        public AuthenticationMethodWithQuatevioRemoteSigningInformation()
        {
        }

        public string Otp
        {
            get => otp;
            set => otp = value;
        }

        /// <summary>
        ///     The device's password.
        /// </summary>
        public string DevicePassword
        {
            get => devicePassword;
            set => devicePassword = value;
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // A null writer writes nothing and raises no error.
            if (writer != null)
            {
                // convert the parameters
                writer.WriteStartElement(XmlRoot);

                // Both values are written as child elements, which FromXElement reads back by
                // element name.
                XmlUtils.WriteElement(writer, EL_OTP, Otp);
                XmlUtils.WriteElement(writer, EL_DEVICE_PASSWORD, DevicePassword);

                writer.WriteEndElement();
            }
        }

        public static AuthenticationMethodWithQuatevioRemoteSigningInformation FromXElement(XElement root)
        {
            // A null root gives null; otherwise both values come from child elements looked up by
            // name.
            if (root == null)
                return null;

            var otp = XmlUtils.GetValue(root, EL_OTP, false);
            var devicePassword = XmlUtils.GetValue(root, EL_DEVICE_PASSWORD, false);

            return new AuthenticationMethodWithQuatevioRemoteSigningInformation()
            {
                Otp = otp,
                DevicePassword = devicePassword
            };
        }
    }
}
