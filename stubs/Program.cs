// Starts the stand-ins for the web application's api/WebApiRelatorio and for SQL Server.
using System;
using System.Threading;

namespace FrameworkMVC.Stubs
{
    public static class Program
    {
        public static void Iniciar(string pasta, string banco, int portaWeb = 5080, int portaSql = 14330)
        {
            WebApiRelatorio.Iniciar(pasta, portaWeb);
            ServidorSql.Iniciar(banco, portaSql);
        }

        public static void Main(string[] args)
        {
            Iniciar(args[0], args[1], args.Length > 2 ? int.Parse(args[2]) : 5080, args.Length > 3 ? int.Parse(args[3]) : 14330);
            Console.WriteLine("Stand-ins started");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
