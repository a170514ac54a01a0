/// <summary>
/// Nombre Clase:      KSoRevac
/// Objetivo General:  Capa de intermediación entre el cliente y el servidor, encargada
///                    de iniciar la comunicación a traves del método Set_AppServer con 
///                    datos de configuración del servidor;
///                    Consecutivamente KSoRevac direcciona en cada método la llamada al servicio.
/// </summary>
using KSoRevacBD.ServiceReference;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;

namespace KSoRevacBD
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("9F9335D7-1DC1-496B-BA1F-FB0C9AA7E70B")]
    [ProgId("KSoRevacBD.KSoRevac")]
    public class KSoRevac : IKSoRevac, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Service proxy that every call goes through. It is null until Set_Appserver runs, and
        /// InicializaServer replaces it on reconnect. A call made earlier fails with a
        /// NullReferenceException, which a catch block turns into a COMException.
        /// </summary>
        private IKSoRevacWCF com;
        /// <summary>
        /// The last input given to ProgramLogin, kept so that InicializaServer can log in again
        /// with the same data after a reconnect.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the output of the replayed login in InicializaServer. Nothing else in this
        /// class reads it.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// The server and port from the last Set_Appserver call, stored so that InicializaServer
        /// can rebuild the channel without help from the caller.
        /// </summary>
        private string g_servidor;
        private string g_puerto;
        /// <summary>
        /// Appended to exception type names when a timeout or communication failure is reported to
        /// the COM caller, in place of the exception's own message.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// Constructor
        public KSoRevac()
        {
        }

        /// Nombre método:      InicializaServer()
        /// Objetivo General:   Ejecuta el método Set_AppServer e inicia una comunicación con el servidor
        /// Recibo parámetros:  Ninguno
        /// Devuelvo parámetros:Ninguno
        private void InicializaServer()
        {
            // Rebuilds the channel first, because the login below must travel over the new proxy
            // rather than the broken one.
            Set_Appserver(g_servidor, g_puerto);
            // ProgramLogin returns 1 on a communication failure or timeout, with the reason in
            // g_Txterror. Any other return value counts as success.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw (new System.Runtime.InteropServices.COMException(g_Txterror));
            }
        }

        /// Nombre Método: Set_AppServer
        /// Objetivo General:   Guarda los datos del servidor y establece una comunicación con el Servidor
        /// Recibo parámetros:  servidor, puerto
        /// Devuelvo parámetros: ninguno
        ///
        public void Set_Appserver(string servidor, string puerto)
        {
            // Stored before the channel is created, so that a later reconnect reuses exactly these
            // values.
            g_servidor = servidor;
            g_puerto = puerto;

            var sw = new ServiceWrapper<IKSoRevacWCF>(servidor, puerto);
            // Replaces the proxy on each call. After a reconnect, every method uses the new
            // channel through this field.
            com = sw.Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Sets the pattern shared by the AS_ methods. A FaultException is caught before
        /// CommunicationException because it derives from it; only the server's message is passed
        /// on. A communication failure reconnects and retries once, and an error in that retry
        /// escapes unwrapped. A timeout reconnects but still throws.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount,
            ref object OwnerData)
        {
            object data_ret;
            try
            {
                data_ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // Turns a null result into DBNull.Value, so the COM caller gets a Null variant
                // rather than an empty reference.
                if (data_ret == null) return DBNull.Value;
                return data_ret;
            }
            catch (FaultException e)
            {
                throw (new COMException(e.Message));
            }
            catch (CommunicationException)
            {
                // The retry happens inside the catch block, so if it fails too, that exception
                // goes straight to the caller without being turned into a COMException.
                InicializaServer();
                data_ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (data_ret == null) return DBNull.Value;
                return data_ret;
            }
            catch (TimeoutException x)
            {
                InicializaServer();
                // The reconnect readies the channel for the caller's next attempt, but this call
                // is still reported as failed.
                throw (new COMException((x.GetType().FullName) + Message));
            }
            catch (Exception x)
            {
                throw (new COMException(x.GetType().FullName + x.Message));
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText,
            ref object Params, ref object OwnerData)
        {
            // Normalizes the COM inputs before the call. A null CommandText becomes "", and a
            // DBNull Params becomes "".
            if (CommandText == null)
                CommandText = "";
            if (Params is DBNull)
                Params = "";
            object[] arr_Params;
            // The service expects an array, so any non-array value is wrapped in one. For example,
            // Params = 7 gives {7}, and DBNull gives {""}. An object[] is passed through as it is.
            if (!(Params is object[]) || Params is DBNull)
            {
                arr_Params = new object[1];
                arr_Params[0] = Params;
            }
            else arr_Params = (object[]) Params;
            object data_ret;
            try
            {
                data_ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arr_Params,
                    ref OwnerData);
                // Resets the caller's ref Params to "" after a successful call, so values the
                // service writes into arr_Params are not returned to COM.
                Params = "";
                return data_ret;
            }
            catch (FaultException e)
            {
                throw (new COMException(e.Message));
            }
            catch (CommunicationException)
            {
                InicializaServer();
                data_ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arr_Params,
                    ref OwnerData);
                Params = "";
                return data_ret;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                data_ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arr_Params,
                    ref OwnerData);
                Params = "";
                return data_ret;
            }
            catch (Exception x)
            {
                throw (new COMException(x.GetType().FullName + x.Message));
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] arr_data;
            // Data must be DBNull or an object[]. This cast runs before the try, so any other type
            // raises InvalidCastException without being wrapped.
            if (!(Data is DBNull)) arr_data = (object[]) Data;
            else
            {
                // A DBNull request is sent as the one-element array {""}.
                arr_data = new object[1];
                arr_data[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, arr_data);
            }
            catch (FaultException e)
            {
                throw (new COMException(e.Message));
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arr_data);
            }
            catch (TimeoutException x)
            {
                throw (new COMException((x.GetType().FullName) + Message));
            }
            catch (Exception x)
            {
                throw (new COMException(x.GetType().FullName + x.Message));
            }
        }

        /// <summary>
        /// Follows the AS_DataRequest pattern: only a communication failure reconnects and retries
        /// once.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw (new COMException((e.Message)));
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException x)
            {
                throw (new COMException((x.GetType().FullName) + Message));
            }
            catch (Exception x)
            {
                throw (new COMException(x.GetType().FullName + x.Message));
            }
        }

        /// <summary>
        /// Same handling as AS_GetProviderNames. OwnerData is passed by ref, so the service can
        /// change it.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw (new COMException((e.Message)));
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException x)
            {
                throw (new COMException((x.GetType().FullName) + Message));
            }
            catch (Exception x)
            {
                throw (new COMException(x.GetType().FullName + x.Message));
            }
        }

        /// <summary>
        /// Same handling as AS_GetParams. Row is passed on without any type conversion.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw (new COMException((e.Message)));
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException x)
            {
                throw (new COMException((x.GetType().FullName) + Message));
            }
            catch (Exception x)
            {
                throw (new COMException(x.GetType().FullName + x.Message));
            }
        }

        /// <summary>
        /// Never reconnects. A communication failure becomes a COMException carrying its own
        /// message, and a later call still uses the same channel.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw (new COMException(e.Message));
            }
            catch (CommunicationException e)
            {
                throw (new COMException((e.Message)));
            }
            catch (TimeoutException x)
            {
                throw (new COMException((x.GetType().FullName) + Message));
            }
            catch (Exception x)
            {
                throw (new COMException(x.GetType().FullName + x.Message));
            }
        }

        /// <summary>
        /// Returns the service's code and, on success, its output array. Communication failures and
        /// timeouts are not thrown but reported through the return value 1 and p_txtError, which
        /// lets InicializaServer detect a failed re-login.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the cast and the call, so the input is kept for replay even if this
                // login fails.
                g_data_in = p_data_in;
                // A non-array input raises InvalidCastException, which reaches the final catch and
                // becomes a COMException with only its message.
                var arr_data_in = (object[]) p_data_in;
                object[] arr_data_out;
                var ret = com.ProgramLogin(arr_data_in, out arr_data_out, out p_txtError);
                p_data_out = arr_data_out;
                return ret;
            }
            catch (FaultException e)
            {
                throw (new COMException((e.Message)));
            }
            catch (CommunicationException e)
            {
                // p_data_out is set to the integer 0 instead of an array, so callers must check
                // the return value before reading it.
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (TimeoutException x)
            {
                p_data_out = 0;
                p_txtError = x.Message;
                return 1;
            }
            catch (Exception x)
            {
                throw (new COMException((x.Message)));
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] arr_data;
            // A DBNull input is sent as {""}. Any other input must be an object[], and the cast
            // sits outside the try.
            if (pDataIN is DBNull)
            {
                arr_data = new object[1];
                arr_data[0] = "";
            }
            else
                arr_data = (object[]) pDataIN;
            try
            {
                object[] arr_data_ret;
                var ret = com.Generic(arr_data, out arr_data_ret);
                pDataOUT = arr_data_ret;
                return ret;
            }
            catch (FaultException e)
            {
                throw (new COMException((e.Message)));
            }
            catch (CommunicationException e)
            {
                // Generic and every method after it never reconnect. A lost channel is reported as
                // the exception type name followed by Message.
                throw (new COMException((e.GetType().FullName) + Message));
            }
            catch (TimeoutException x)
            {
                throw (new COMException((x.GetType().FullName) + Message));
            }
            catch (Exception x)
            {
                throw (new COMException(x.GetType().FullName + x.Message));
            }
        }

        /// <summary>
        /// Returns the server's DateTime as given. From here on, error texts put two spaces between
        /// the type name and the message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw (new COMException((e.Message)));
            }
            catch (CommunicationException e)
            {
                throw (new COMException((e.GetType().FullName) + "  " + Message));
            }
            catch (TimeoutException x)
            {
                throw (new COMException((x.GetType().FullName) + "  " + Message));
            }
            catch (Exception x)
            {
                throw (new COMException(x.GetType().FullName + "  " + x.Message));
            }
        }

        /// <summary>
        /// Forwards the program code to the service with no local checks.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw (new COMException((e.Message)));
            }
            catch (CommunicationException e)
            {
                throw (new COMException((e.GetType().FullName) + "  " + Message));
            }
            catch (TimeoutException x)
            {
                throw (new COMException((x.GetType().FullName) + "  " + Message));
            }
            catch (Exception x)
            {
                throw (new COMException(x.GetType().FullName + "  " + x.Message));
            }
        }

        /// <summary>
        /// The cast is inside the try, so a non-array pArrPrograma becomes a COMException that
        /// includes the InvalidCastException type name.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua,
            string pStCodUsua, out object pDataOUT)
        {
            try
            {
                var arrProgramas = (object[]) pArrPrograma;
                object[] arr_data_out;
                com.BuscarPathProgramaArreglo(arrProgramas, pStParams, pStTipUsua, pStCodUsua, out arr_data_out);
                pDataOUT = arr_data_out;
            }
            catch (FaultException e)
            {
                throw (new COMException((e.Message)));
            }
            catch (CommunicationException e)
            {
                throw (new COMException((e.GetType().FullName) + "  " + Message));
            }
            catch (TimeoutException x)
            {
                throw (new COMException((x.GetType().FullName) + "  " + Message));
            }
            catch (Exception x)
            {
                throw (new COMException(x.GetType().FullName + "  " + x.Message));
            }
        }

        /// <summary>
        /// Returns the service's integer result. The input must be an object[], or the call fails
        /// as a COMException.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                var arrData = (object[]) pDataIN;
                return com.GenerarRMT(arrData);
            }
            catch (FaultException e)
            {
                throw (new COMException((e.Message)));
            }
            catch (CommunicationException e)
            {
                throw (new COMException((e.GetType().FullName) + "  " + Message));
            }
            catch (TimeoutException x)
            {
                throw (new COMException((x.GetType().FullName) + "  " + Message));
            }
            catch (Exception x)
            {
                throw (new COMException(x.GetType().FullName + "  " + x.Message));
            }
        }

        /// <summary>
        /// Same conversion and error handling as GenerarRMT, with no result.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                var arrData = (object[]) pDataIN;
                com.AsignaEmpresa(arrData);
            }
            catch (FaultException e)
            {
                throw (new COMException((e.Message)));
            }
            catch (CommunicationException e)
            {
                throw (new COMException((e.GetType().FullName) + "  " + Message));
            }
            catch (TimeoutException x)
            {
                throw (new COMException((x.GetType().FullName) + "  " + Message));
            }
            catch (Exception x)
            {
                throw (new COMException(x.GetType().FullName + "  " + x.Message));
            }
        }

        /// <summary>
        /// On a communication failure, reconnects and repeats the cast and call once; a failure in
        /// that retry escapes unwrapped. A timeout reconnects but still throws.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                var arrData = (object[]) pDataIN;
                object[] arr_data_out;
                var ret = com.EjecutarSQL(arrData, out arr_data_out, out pStError);
                pDataOUT = arr_data_out;
                return ret;
            }
            catch (FaultException e)
            {
                throw (new COMException((e.Message)));
            }
            catch (CommunicationException)
            {
                InicializaServer();
                var arrData = (object[]) pDataIN;
                object[] arr_data_out;
                var ret = com.EjecutarSQL(arrData, out arr_data_out, out pStError);
                pDataOUT = arr_data_out;
                return ret;
            }
            catch (TimeoutException x)
            {
                InicializaServer();
                throw (new COMException((x.GetType().FullName) + "  " + Message));
            }
            catch (Exception x)
            {
                throw (new COMException((x.GetType().FullName) + "  " + x.Message));
            }
        }

        /// <summary>
        /// Does nothing if Set_Appserver never ran. The cast assumes the proxy object also
        /// implements IClientChannel.
        /// </summary>
        public void Dispose()
        {
            // In WCF, Close on a faulted channel throws, so a faulted channel is aborted. Any
            // other state gets a normal Close.
            if (com != null)
                if (((IClientChannel) com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel) com).Abort();
                    return;
                }
                else
                    ((IClientChannel) com).Close();
        }
    }
}
