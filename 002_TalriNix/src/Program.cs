using TalriNix.Reg;
using System;
using System.Linq;

namespace TalriNix
{
    class Program
    {
        /// <summary>
        /// Any argument equal to "-remove", in any case, selects removal; every other argument
        /// list, including an empty one, runs setup.
        /// </summary>
        static void Main(string[] args)
        {
            RegistryManager registry = new RegistryManager();
            if (args.Any(x => x.ToLower() == "-remove"))
            {
                Console.WriteLine();
                registry.Remove();
            }
            else
            {
                Console.WriteLine();
                registry.Setup();
            }

            Console.WriteLine();
            Console.WriteLine("Done!");
        }
    }
}
