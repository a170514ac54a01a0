/// <summary>
/// Nombre Clase:      ServidorKactus
/// Objetivo General:  Sustituto sencillo del servidor de aplicaciones Kactus, que aquí no se puede
///                    tener: atiende el contrato IKSoRevacWCF por net.tcp con sesión y calcula cada
///                    respuesta con los datos de la llamada. Uso: KactusServer <puerto>
/// </summary>
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using KactusDiscovery;
using KSoRevacBD.ServiceReference;

namespace KactusServer
{
    public class ServidorKactus : IKSoRevacWCF
    {
        private static readonly ConcurrentDictionary<string, object> Registros =
            new ConcurrentDictionary<string, object>();
        private static readonly ConcurrentDictionary<string, object> Parametros =
            new ConcurrentDictionary<string, object>();
        private bool conectado;
        private string empresa;

        /// Nombre método:      Abrir()
        /// Objetivo General:   Abre el servidor en net.tcp://localhost:{puerto}/KSoRevacWCF
        public static ServiceHost Abrir(int puerto)
        {
            var host = new ServiceHost(typeof(ServidorKactus));
            var endpoint = host.AddServiceEndpoint(typeof(IKSoRevacWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + puerto + "/KSoRevacWCF");
            SerializadorTiposConocidos.Aplicar(endpoint.Contract);
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            var host = Abrir(int.Parse(args[0]));
            Console.WriteLine("Servidor Kactus escuchando en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        private static string Primero(object[] datos)
        {
            return datos == null || datos.Length == 0 ? "" : Convert.ToString(datos[0]);
        }

        private void VerificaSesion()
        {
            if (!conectado)
                throw new FaultException("La sesión no ha iniciado: ejecute ProgramLogin");
        }

        /// Nombre método:      Responde()
        /// Objetivo General:   Sin primer dato devuelve 1 con el error; si lo hay, 0 y los mismos datos
        private static int Responde(object[] pDataIN, out object[] pDataOUT, out string pStError, string error)
        {
            var falta = Primero(pDataIN) == "";
            pDataOUT = falta ? null : pDataIN;
            pStError = falta ? error : "";
            return falta ? 1 : 0;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            var ret = Responde(pDataIN, out pDataOUT, out pStError, "Usuario no válido");
            if (ret == 0)
                conectado = true;
            return ret;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount,
            ref object OwnerData)
        {
            VerificaSesion();
            Registros[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options,
            string CommandText, ref object[] Params, ref object OwnerData)
        {
            VerificaSesion();
            object registros;
            Registros.TryGetValue(ProviderName, out registros);
            RecsOut = registros is object[] ? ((object[]) registros).Length : registros == null ? 0 : 1;
            return registros;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            VerificaSesion();
            return Data;
        }

        public object AS_GetProviderNames()
        {
            VerificaSesion();
            return String.Join(",", Registros.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            VerificaSesion();
            object parametros;
            Parametros.TryGetValue(ProviderName, out parametros);
            return parametros;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            VerificaSesion();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            VerificaSesion();
            Parametros[ProviderName] = Params;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            VerificaSesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            VerificaSesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            VerificaSesion();
            if (String.IsNullOrEmpty(pStCodProg))
                throw new FaultException("Falta el código del programa");
            Console.WriteLine("Salidas actualizadas: " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua,
            string pStCodUsua, out object[] pDataOUT)
        {
            VerificaSesion();
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            VerificaSesion();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            VerificaSesion();
            empresa = Primero(pDataIN);
            Console.WriteLine("Empresa asignada: " + empresa);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            VerificaSesion();
            return Responde(pDataIN, out pDataOUT, out pStError, "Falta el texto SQL");
        }
    }
}
