// Does the COM client's part: creates KIgLVari, connects, logs in and calls each member once.
// Usage: Client.exe <host> <port> <user> [item ...]
using System;
using System.Linq;
using KIgLVariBD;

namespace Client
{
    /// <summary>
    /// Runs each member of KIgLVari once against the server named on the command line and prints
    /// what comes back.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Renders a value for the console, recursing into nested object arrays, so a value such as
        /// { 1, { "a", "b" } } prints as {1, {a, b}}; any value that is not an object array, null
        /// included, goes through Convert.ToString, which gives an empty string for null.
        /// </summary>
        static string Show(object value)
        {
            object[] items = value as object[];
            return items == null ? Convert.ToString(value) : "{" + string.Join(", ", items.Select(Show)) + "}";
        }

        static int Main(string[] args)
        {
            // Every argument after host, port and user becomes one item of the array passed to the
            // calls; with no extra arguments it is an empty array.
            object[] items = args.Skip(3).ToArray<object>();
            // The using block disposes KIgLVari at the end; the tests show that Dispose closes its
            // channel.
            using (KIgLVari lvari = new KIgLVari())
            {
                // The same object is used through two interfaces: IKIgLVari for the program calls
                // and Midas.IAppServer for the provider calls.
                IKIgLVari server = lvari;
                Midas.IAppServer provider = lvari;
                server.Set_Appserver(args[0], args[1]);

                object dataOut;
                string error;
                int code = server.ProgramLogin(new object[] { args[2] }, out dataOut, out error);
                Console.WriteLine("ProgramLogin: " + code + " " + Show(dataOut) + " " + error);
                if (code == 1)
                    return 1;

                object owner = "owner";
                int errors, recs;
                Console.WriteLine("AS_ApplyUpdates: " + Show(provider.AS_ApplyUpdates("items", items, 0, out errors, ref owner)) + " errors " + errors);
                // DBNull as Params; the tests expect KIgLVari to send it wrapped and to leave
                // param as an empty string afterwards.
                object param = DBNull.Value;
                Console.WriteLine("AS_GetRecords: " + Show(provider.AS_GetRecords("items", -1, out recs, 0, null, ref param, ref owner)) + " recs " + recs);
                Console.WriteLine("AS_GetProviderNames: " + Show(provider.AS_GetProviderNames()));
                Console.WriteLine("AS_GetParams: " + Show(provider.AS_GetParams("items", ref owner)));
                Console.WriteLine("AS_DataRequest: " + Show(provider.AS_DataRequest("items", items)));
                Console.WriteLine("AS_RowRequest: " + Show(provider.AS_RowRequest("items", items, 0, ref owner)));
                // AS_Execute returns its result through Params, so param is loaded before the call
                // and printed after it; items a and b give the command text "SELECT a, b".
                param = items;
                provider.AS_Execute("items", "SELECT " + string.Join(", ", items), ref param, ref owner);
                Console.WriteLine("AS_Execute: " + Show(param));

                code = server.Generic(items, out dataOut);
                Console.WriteLine("Generic: " + code + " " + Show(dataOut));
                Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
                server.ActualizarSalidas(string.Join("", items));
                Console.WriteLine("ActualizarSalidas: done");
                server.BuscarPathProgramaArreglo(items, "programs", "U", args[2], out dataOut);
                Console.WriteLine("BuscarPathProgramaArreglo: " + Show(dataOut));
                server.AsignaEmpresa(items);
                Console.WriteLine("AsignaEmpresa: done");
                Console.WriteLine("GenerarRMT: " + server.GenerarRMT(items));
                code = server.EjecutarSQL(items, out dataOut, out error);
                Console.WriteLine("EjecutarSQL: " + code + " " + Show(dataOut) + " " + error);
                code = server.Procesar(items, out dataOut, out error);
                Console.WriteLine("Procesar: " + code + " " + Show(dataOut) + " " + error);
                code = server.Progreso(items, out dataOut, out error);
                Console.WriteLine("Progreso: " + code + " " + Show(dataOut) + " " + error);
            }
            return 0;
        }
    }
}
