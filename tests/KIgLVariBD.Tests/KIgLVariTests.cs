using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KIgLVariBD.Tests
{
    // Each test opens the stand-in application server on its own free loopback port and drives
    // KIgLVari through its public members, as a COM client does.
    public class KIgLVariTests : IDisposable
    {
        readonly int port;
        ServiceHost host;
        readonly KIgLVari lvari = new KIgLVari();
        /// <summary>
        /// Targets of the out parameters, shared by Login and the tests so each assertion reads the
        /// result of the latest call.
        /// </summary>
        object dataOut;
        string error;

        public KIgLVariTests()
        {
            // Port 0 lets the system pick a free port; the listener is stopped at once so the
            // server can bind that same port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = AppServer.AppService.Open(port);
            lvari.Set_Appserver("localhost", port.ToString());
        }

        public void Dispose()
        {
            lvari.Dispose();
            // Abort stops the host at once rather than waiting for open sessions as Close would.
            host.Abort();
        }

        int Login(object user)
        {
            return lvari.ProgramLogin(new object[] { user }, out dataOut, out error);
        }

        // The server drops every session; the next call on the old channel finds it lost.
        void RestartServer()
        {
            // A new host on the same port has new sessions with no user, so the old channel must
            // reconnect and log in again.
            host.Close();
            host = AppServer.AppService.Open(port);
        }

        [Fact]
        public void Dispose_closes_the_channel()
        {
            Assert.Equal(0, Login("ana"));
            lvari.Dispose();
            // Once disposed, KIgLVari reports the failure as a COMException whose message names
            // ObjectDisposedException.
            COMException ex = Assert.Throws<COMException>(() => lvari.Generic(new object[] { 1 }, out dataOut));
            Assert.Contains("ObjectDisposedException", ex.Message);
        }

        [Fact]
        public void ProgramLogin_returns_the_servers_code_data_and_error()
        {
            Assert.Equal(0, Login("ana"));
            // The server echoes the login input, so dataOut is { "ana" } and the error is empty.
            Assert.Equal(new object[] { "ana" }, dataOut);
            Assert.Equal("", error);

            // An empty user gives code 1 and the text "Login refused: no user given".
            Assert.Equal(1, Login(""));
            Assert.Contains("no user", error);

            // A string instead of an object array is rejected with a COMException.
            Assert.Throws<COMException>(() => lvari.ProgramLogin("ana", out dataOut, out error));
        }

        [Fact]
        public void Provider_calls_reach_the_server()
        {
            Login("ana");
            object owner = "owner";
            int errors, recs;
            // The server returns null for AS_ApplyUpdates; the caller is expected to receive
            // DBNull.Value instead.
            Assert.Equal(DBNull.Value, lvari.AS_ApplyUpdates("clients", new object[] { 1, "uno" }, 0, out errors, ref owner));
            lvari.AS_ApplyUpdates("clients", new object[] { 2, "dos" }, 0, out errors, ref owner);
            Assert.Equal(0, errors);

            object param = new object[] { "p" };
            // The server keeps each delta in order, so Count 1 takes only the first, { 1, "uno" },
            // and recs is 1.
            object records = lvari.AS_GetRecords("clients", 1, out recs, 0, "SELECT", ref param, ref owner);
            Assert.Equal(new object[] { new object[] { 1, "uno" } }, records);
            Assert.Equal(1, recs);

            // Contains rather than Equal, because the server's provider table is static and also
            // holds names added by other tests in the same process.
            Assert.Contains("clients", (string)lvari.AS_GetProviderNames());
            Assert.Equal("owner", lvari.AS_GetParams("clients", ref owner));
            Assert.Equal(new object[] { "d" }, lvari.AS_DataRequest("clients", new object[] { "d" }));
            Assert.Equal("row", lvari.AS_RowRequest("clients", "row", 0, ref owner));
            lvari.AS_Execute("clients", "DELETE", ref param, ref owner);
            // The server answers AS_Execute by putting the command text into Params.
            Assert.Equal("DELETE", param);
        }

        [Fact]
        public void AS_GetRecords_wraps_DBNull_and_scalar_Params_and_resets_them()
        {
            Login("ana");
            object owner = "owner";
            int recs;
            object param = DBNull.Value;
            // Count -1 means no limit, and provider "empty" has no records, so the result is an
            // empty array.
            Assert.Equal(new object[0], lvari.AS_GetRecords("empty", -1, out recs, 0, null, ref param, ref owner));
            Assert.Equal("", param);
            // A scalar Params is handled like DBNull and also comes back as an empty string.
            param = 5;
            lvari.AS_GetRecords("empty", -1, out recs, 0, "", ref param, ref owner);
            Assert.Equal("", param);
        }

        [Fact]
        public void DBNull_data_is_sent_as_one_empty_string()
        {
            Login("ana");
            // DBNull data reaches the server as { "" }, so Generic sees one item and returns 1.
            Assert.Equal(new object[] { "" }, lvari.AS_DataRequest("clients", DBNull.Value));
            Assert.Equal(1, lvari.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
        }

        [Fact]
        public void Generic_returns_the_servers_code_and_data()
        {
            Login("ana");
            // The server's Generic returns the length of the input, 2, and echoes it back.
            Assert.Equal(2, lvari.Generic(new object[] { 1, "dos" }, out dataOut));
            Assert.Equal(new object[] { 1, "dos" }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_returns_the_servers_date()
        {
            Login("ana");
            // The server's date is DateTime.Now on the same machine, so a minute either way is
            // enough.
            Assert.InRange(lvari.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void Program_bookkeeping_reaches_the_server()
        {
            Login("ana");
            lvari.ActualizarSalidas("NOM01");
            lvari.AsignaEmpresa(new object[] { "E1" });
            lvari.BuscarPathProgramaArreglo(new object[] { "a", "b" }, "dir", "U", "ana", out dataOut);
            // The server prefixes each program with the params text and a slash: "a" with "dir"
            // gives "dir/a".
            Assert.Equal(new object[] { "dir/a", "dir/b" }, dataOut);
            // GenerarRMT returns the item count, here 3.
            Assert.Equal(3, lvari.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void EjecutarSQL_returns_the_servers_result()
        {
            Login("ana");
            Assert.Equal(1, lvari.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void Procesar_and_Progreso_return_the_servers_result()
        {
            Login("ana");
            // Procesar and Progreso echo the input and return its length: 2 for { "P", 7 }, 1 for
            // { "P" }.
            Assert.Equal(2, lvari.Procesar(new object[] { "P", 7 }, out dataOut, out error));
            Assert.Equal(new object[] { "P", 7 }, dataOut);
            Assert.Equal(1, lvari.Progreso(new object[] { "P" }, out dataOut, out error));
            Assert.Equal(new object[] { "P" }, dataOut);
        }

        [Fact]
        public void A_server_fault_reaches_the_caller_as_COMException()
        {
            // No login in this test, so the server's fault text "has not logged in" is what the
            // COMException carries.
            COMException ex = Assert.Throws<COMException>(() => lvari.Generic(new object[] { 1 }, out dataOut));
            Assert.Contains("has not logged in", ex.Message);
        }

        [Fact]
        public void EjecutarSQL_with_a_non_array_names_InvalidCastException()
        {
            Login("ana");
            // A plain string where an array is needed fails with InvalidCastException, and the
            // COMException message names it.
            COMException ex = Assert.Throws<COMException>(() => lvari.EjecutarSQL("SELECT 1", out dataOut, out error));
            Assert.Contains("InvalidCastException", ex.Message);
        }

        [Fact]
        public void EjecutarSQL_reconnects_and_replays_the_login()
        {
            Login("ana");
            RestartServer();
            // The new session has no user, so a result of 1 shows KIgLVari reconnected and
            // replayed the login as "ana".
            Assert.Equal(1, lvari.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
        }

        [Fact]
        public void AS_GetRecords_reconnects_and_replays_the_login()
        {
            Login("ana");
            object owner = "owner", param = DBNull.Value;
            int recs;
            RestartServer();
            // A success after the restart shows AS_GetRecords reconnected and logged in again;
            // provider "none" has no records.
            Assert.Equal(new object[0], lvari.AS_GetRecords("none", -1, out recs, 0, "", ref param, ref owner));
        }

        [Fact]
        public void AS_ApplyUpdates_reports_a_timeout_and_does_not_send_the_delta_again()
        {
            Login("ana");
            object owner = "owner", param = "";
            int errors, recs;
            RestartServer();
            // The first call after the restart throws the timeout text and is not retried, so
            // delta { 1 } never reaches the server.
            COMException ex = Assert.Throws<COMException>(() => lvari.AS_ApplyUpdates("orders", new object[] { 1 }, 0, out errors, ref owner));
            Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
            lvari.AS_ApplyUpdates("orders", new object[] { 2 }, 0, out errors, ref owner);
            // Only this test uses provider "orders", so its records being just { 2 } proves the
            // first delta was not sent again.
            Assert.Equal(new object[] { new object[] { 2 } }, lvari.AS_GetRecords("orders", -1, out recs, 0, "", ref param, ref owner));
        }

        [Fact]
        public void A_reconnect_whose_login_is_refused_throws_the_error_text()
        {
            // The login is refused here, and replaying it after the restart is refused too, so the
            // caller gets the refusal text.
            Login("");
            RestartServer();
            COMException ex = Assert.Throws<COMException>(() => lvari.EjecutarSQL(new object[] { 1 }, out dataOut, out error));
            Assert.Contains("no user", ex.Message);
        }

        [Fact]
        public void Generic_reports_a_lost_connection_with_the_fixed_message()
        {
            Login("ana");
            RestartServer();
            COMException ex = Assert.Throws<COMException>(() => lvari.Generic(new object[] { 1 }, out dataOut));
            // Generic does not reconnect; after the restart it throws the fixed timeout text.
            Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
        }

        [Fact]
        public void Procesar_returns_0_with_the_error_text_after_a_lost_connection()
        {
            Login("ana");
            RestartServer();
            // Procesar does not throw after a lost connection: it returns 0, sets dataOut to 0 and
            // puts the text in error.
            Assert.Equal(0, lvari.Procesar(new object[] { 1 }, out dataOut, out error));
            Assert.Equal(0, dataOut);
            Assert.NotEmpty(error);
        }
    }
}
