/// <summary>
/// Pruebas de KSoRevac contra el servidor Kactus sustituto (stubs/KactusServer), abierto en
/// el mismo proceso; cada prueba usa su propio puerto.
/// </summary>
using System;
using System.Runtime.InteropServices;
using KactusServer;
using KSoRevacBD;
using Xunit;

namespace KSoRevacBD.Tests
{
    public class KSoRevacTests
    {
        /// <summary>
        /// The helper logs in before returning, so the stub has marked this session as connected
        /// and later calls pass its VerificaSesion check.
        /// </summary>
        private static KSoRevac Conectar(int puerto, string usuario)
        {
            var revac = new KSoRevac();
            revac.Set_Appserver("localhost", puerto.ToString());
            object datos;
            string error;
            // An Assert inside the helper fails the calling test at once if the login is refused.
            Assert.Equal(0, revac.ProgramLogin(new object[] { usuario }, out datos, out error));
            return revac;
        }

        [Fact]
        public void ProgramLogin_DevuelveCodigoDatosYError()
        {
            using (var host = ServidorKactus.Abrir(18201))
            using (var revac = new KSoRevac())
            {
                revac.Set_Appserver("localhost", "18201");
                object datos;
                string error;
                // An empty first item makes the stub's Responde return 1 with "Usuario no válido".
                Assert.Equal(1, revac.ProgramLogin(new object[] { "" }, out datos, out error));
                Assert.Equal("Usuario no válido", error);
                // The stub echoes the whole array, so this checks that a mixed string and int
                // array survives serialization in both directions.
                Assert.Equal(0, revac.ProgramLogin(new object[] { "ana", 7 }, out datos, out error));
                Assert.Equal(new object[] { "ana", 7 }, (object[]) datos);
                host.Close();
                // With the host closed, ProgramLogin must report the failure as return 1 rather
                // than throw.
                Assert.Equal(1, revac.ProgramLogin(new object[] { "ana" }, out datos, out error));
            }
        }

        [Fact]
        public void LlamadasMidas_DevuelvenLoGuardado()
        {
            using (ServidorKactus.Abrir(18202))
            using (var revac = Conectar(18202, "ana"))
            {
                int errores, cuenta;
                object dueno = "dueño";
                var delta = new object[] { new object[] { 1, "uno" }, new object[] { 2, "dos" } };
                // The stub returns null here, and the client is expected to hand it back as
                // DBNull.Value.
                Assert.Equal(DBNull.Value, revac.AS_ApplyUpdates("Empleados", delta, 0, out errores, ref dueno));
                object parametros = DBNull.Value;
                // The client is expected to return parametros, sent as DBNull.Value, as an empty
                // string and to leave dueno unchanged.
                Assert.Equal(delta, revac.AS_GetRecords("Empleados", -1, out cuenta, 0, null, ref parametros, ref dueno));
                // The stored delta is an array of two rows, so the stub's RecsOut is its length,
                // 2.
                Assert.Equal(2, cuenta);
                Assert.Equal("", parametros);
                Assert.Equal("dueño", dueno);
                // Contains is used instead of equality because Registros is static and shared by
                // every test in the process, so other tests' providers such as "Cargos" may also
                // be listed.
                Assert.Contains("Empleados", ((string) revac.AS_GetProviderNames()).Split(','));

                parametros = new object[] { new object[] { "p1", 5 } };
                revac.AS_Execute("Empleados", "UPDATE", ref parametros, ref dueno);
                // AS_Execute stored Params under the provider name, and AS_GetParams reads that
                // same entry back.
                Assert.Equal(parametros, revac.AS_GetParams("Empleados", ref dueno));
                Assert.Equal(delta[0], revac.AS_RowRequest("Empleados", delta[0], 1, ref dueno));
                // DBNull.Value reaches the stub's object[] Data parameter as one empty string, and
                // the stub returns Data as it arrived.
                Assert.Equal(new object[] { "" }, revac.AS_DataRequest("Empleados", DBNull.Value));
            }
        }

        [Fact]
        public void LlamadasKactus_RespondenConLosDatos()
        {
            using (ServidorKactus.Abrir(18203))
            using (var revac = Conectar(18203, "ana"))
            {
                object salida;
                string error;
                // The same DBNull.Value conversion gives a one-item array, so the stub's Generic
                // returns its length, 1, and echoes it.
                Assert.Equal(1, revac.Generic(DBNull.Value, out salida));
                Assert.Equal(new object[] { "" }, salida);
                // The stub runs in this process and returns DateTime.Now, so a one-minute window
                // on either side is enough.
                Assert.InRange(revac.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
                revac.ActualizarSalidas("NM001");
                revac.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "", "A", "ana", out salida);
                Assert.Equal(new object[] { "NM001", "NM002" }, salida);
                // The stub's GenerarRMT returns the array length, here 3.
                Assert.Equal(3, revac.GenerarRMT(new object[] { 1, 2, 3 }));
                revac.AsignaEmpresa(new object[] { "EMP01" });
                Assert.Equal(0, revac.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
                Assert.Equal(new object[] { "SELECT 1" }, salida);
                Assert.Equal(1, revac.EjecutarSQL(new object[] { "" }, out salida, out error));
                Assert.Equal("Falta el texto SQL", error);
            }
        }

        [Fact]
        public void SesionCaida_SeReabreYRepiteLaLlamada()
        {
            // The host is kept in a variable rather than a using block because it is closed and
            // reopened several times during the test.
            var host = ServidorKactus.Abrir(18204);
            using (var revac = Conectar(18204, "ana"))
            {
                int errores, cuenta;
                object dueno = null, parametros = "";
                revac.AS_ApplyUpdates("Cargos", new object[] { "C1" }, 0, out errores, ref dueno);
                host.Close();
                host = ServidorKactus.Abrir(18204);
                // The restart drops the old session, so this call succeeds only if the client
                // reopens the session, logs in again and repeats the call; "C1" is still there
                // because Registros is static.
                Assert.Equal(new object[] { "C1" }, revac.AS_GetRecords("Cargos", -1, out cuenta, 0, "", ref parametros, ref dueno));

                // Una llamada que vence su tiempo no se repite: reabre la sesión y avisa
                object salida;
                string error;
                host.Close();
                host = ServidorKactus.Abrir(18204);
                Assert.Throws<COMException>(() => revac.AS_ApplyUpdates("Cargos", new object[] { "C2" }, 0, out errores, ref dueno));
                host.Close();
                host = ServidorKactus.Abrir(18204);
                Assert.Throws<COMException>(() => revac.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
                // No restart comes before this call, so it succeeds only if the failed EjecutarSQL
                // left a reopened, logged-in session behind.
                Assert.Equal(new object[] { "C1" }, revac.AS_GetRecords("Cargos", -1, out cuenta, 0, "", ref parametros, ref dueno));
                host.Close();
            }
        }

        [Fact]
        public void SesionCaida_LoginRechazadoEsCOMException()
        {
            var host = ServidorKactus.Abrir(18205);
            using (var revac = new KSoRevac())
            {
                revac.Set_Appserver("localhost", "18205");
                object salida;
                string error;
                // The refused login is the one the client has to replay when it reopens the
                // session after the restart.
                revac.ProgramLogin(new object[] { "" }, out salida, out error);
                host.Close();
                host = ServidorKactus.Abrir(18205);
                // The replayed login is refused again, and the client raises a COMException that
                // carries the server's error text.
                var x = Assert.Throws<COMException>(() => revac.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
                Assert.Equal("Usuario no válido", x.Message);
                host.Close();
            }
        }

        [Fact]
        public void FallaDelServidor_EsCOMExceptionConSuTexto()
        {
            using (ServidorKactus.Abrir(18206))
            using (var revac = new KSoRevac())
            {
                revac.Set_Appserver("localhost", "18206");
                // Without ProgramLogin, VerificaSesion throws a FaultException, and the client
                // must turn it into a COMException with the same message.
                var x = Assert.Throws<COMException>(() => revac.BuscarFechaServidor());
                Assert.Equal("La sesión no ha iniciado: ejecute ProgramLogin", x.Message);
            }
        }

        [Fact]
        public void Dispose_CierraLaSesion()
        {
            using (ServidorKactus.Abrir(18207))
            {
                var revac = Conectar(18207, "ana");
                revac.Dispose();
                object salida;
                // The call is made on the disposed client, and it must throw rather than open a
                // new session on its own.
                Assert.Throws<COMException>(() => revac.Generic(new object[] { 1 }, out salida));
            }
        }
    }
}
