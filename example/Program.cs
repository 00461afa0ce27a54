using System;
using System.Text;
using System.Windows.Forms;
using SOLVOVIK.Common;

namespace Example
{
    class Program
    {
        // Example CODE [NAME PHONE MAIL QQ]: stores CODE as the licence code, checks it, and registers when given all five.
        static void Main(string[] args)
        {
            Console.WriteLine("Machine code: " + LicensesCode.GetListens());
            if (args.Length > 0)
            {
                LicensesCode.Write(Application.StartupPath + @"\System\data.acc", args[0], Encoding.GetEncoding("iso-8859-1"));
            }
            Console.WriteLine("Licence code: " + LicensesCode.GetListensCode());
            Console.WriteLine("Licensed: " + LicensesCode.isOfficialVer());
            Console.WriteLine("Server time: " + LicensesCode.getDateTime());
            if (args.Length == 5)
            {
                Console.WriteLine("Registered: " + LicensesCode.RegisterSoft(args[0], args[1], args[2], args[3], args[4]));
            }
        }
    }
}
