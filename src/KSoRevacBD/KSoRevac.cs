/*
 * Declares the COM-visible contract that COM clients call on the KSoRevac class. Its methods take
 * and return untyped object values, and the implementation casts them to object[] before
 * forwarding them to the remote service.
 */
using System;
using System.Runtime.InteropServices;

namespace KSoRevacBD
{
    [ComVisible(true)]
    [Guid("C4F43584-A201-4CDD-A33D-1B991C202692")]
    public interface IKSoRevac
    {
        /// <summary>
        /// Must be called before any other member, because it builds the service channel that every
        /// other call uses.
        /// </summary>
        void Set_Appserver(string servidor, string puerto);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua,
            out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
