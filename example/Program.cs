/*
 * Drives one payment class from the command line: arguments with '=' set string properties by
 * reflection, the rest name calls made in order on one object whose class the first call picks.
 * After each call its result and message are printed, and finally the object's Dump.
 */
using System;
using System.Linq;
using TalvoZo;

namespace Example
{
    /// <summary>
    /// Does what the tax web page does: creates the class, sets its properties, calls the
    /// methods in turn on that one object and reads the results.
    ///   example card|ic|id|lock|unlock [lock|unlock ...] Name=value ...
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            // The calls keep their order, and property arguments may sit anywhere among them.
            string[] calls = args.Where(a => !a.Contains("=")).ToArray();
            if (calls.Length == 0)
            {
                Console.WriteLine("usage: example card|ic|id|lock|unlock [lock|unlock ...] Name=value ...");
                return 2;
            }

            // Anything but card or id, including lock and unlock, gets ICApi, so each later call
            // must match this class or its cast throws.
            TVApiBase api = calls[0] == "card" ? new CardApi() : calls[0] == "id" ? (TVApiBase)new IDApi() : new ICApi();
            foreach (string property in args.Where(a => a.Contains("=")))
            {
                int eq = property.IndexOf('=');
                // Splits at the first '=', so a value may itself contain '='; the name must be a
                // public string property, not one of IDApi's fields.
                api.GetType().GetProperty(property.Substring(0, eq)).SetValue(api, property.Substring(eq + 1));
            }

            foreach (string call in calls)
            {
                int result;
                switch (call)
                {
                    case "card": result = ((CardApi)api).PayTaxCard(); break;
                    case "id": result = ((IDApi)api).PayTaxID(); break;
                    case "ic": result = ((ICApi)api).PayTax(); break;
                    case "lock": result = ((ICApi)api).LockCard(); break;
                    case "unlock": result = ((ICApi)api).UnLockCard(); break;
                    default: Console.WriteLine("unknown call " + call); return 2;
                }
                Console.WriteLine(call + " returned " + result);
                Console.WriteLine("MessageCode: " + api.MessageCode);
                // TVApiBase declares no GetMessage, so it is looked up on the runtime class.
                Console.WriteLine("GetMessage: " + api.GetType().GetMethod("GetMessage").Invoke(api, new object[] { api.MessageCode }));
            }
            Console.WriteLine(api.Dump());
            return 0;
        }
    }
}
