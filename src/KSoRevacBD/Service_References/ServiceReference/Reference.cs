namespace KSoRevacBD.ServiceReference
{
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContract(Namespace = "http://kactus", ConfigurationName = "ServiceReference.IKSoRevacWCF",
        SessionMode = System.ServiceModel.SessionMode.Required)]
    public interface IKSoRevacWCF
    {
        [System.ServiceModel.OperationContract(Action = "http://kactus/IKSoRevacWCF/AS_ApplyUpdates",
            ReplyAction = "http://kactus/IKSoRevacWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount,
            ref object OwnerData);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKSoRevacWCF/AS_GetRecords",
            ReplyAction = "http://kactus/IKSoRevacWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText,
            ref object[] Params, ref object OwnerData);

        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        [System.ServiceModel.OperationContract(Action = "http://kactus/IKSoRevacWCF/AS_DataRequest",
            ReplyAction = "http://kactus/IKSoRevacWCF/AS_DataRequestResponse")]
        object AS_DataRequest(string ProviderName, object[] Data);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKSoRevacWCF/AS_GetProviderNames",
            ReplyAction = "http://kactus/IKSoRevacWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKSoRevacWCF/AS_GetParams",
            ReplyAction = "http://kactus/IKSoRevacWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKSoRevacWCF/AS_RowRequest",
            ReplyAction = "http://kactus/IKSoRevacWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        [System.ServiceModel.OperationContract(Action = "http://kactus/IKSoRevacWCF/AS_Execute",
            ReplyAction = "http://kactus/IKSoRevacWCF/AS_ExecuteResponse")]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        [System.ServiceModel.OperationContract(Action = "http://kactus/IKSoRevacWCF/ProgramLogin",
            ReplyAction = "http://kactus/IKSoRevacWCF/ProgramLoginResponse")]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKSoRevacWCF/Generic",
            ReplyAction = "http://kactus/IKSoRevacWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKSoRevacWCF/BuscarFechaServidor",
            ReplyAction = "http://kactus/IKSoRevacWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKSoRevacWCF/ActualizarSalidas",
            ReplyAction = "http://kactus/IKSoRevacWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKSoRevacWCF/BuscarPathProgramaArreglo",
            ReplyAction = "http://kactus/IKSoRevacWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua,
            out object[] pDataOUT);

        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        [System.ServiceModel.OperationContract(Action = "http://kactus/IKSoRevacWCF/GenerarRMT",
            ReplyAction = "http://kactus/IKSoRevacWCF/GenerarRMTResponse")]
        int GenerarRMT(object[] pDataIN);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKSoRevacWCF/AsignaEmpresa",
            ReplyAction = "http://kactus/IKSoRevacWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        [System.ServiceModel.OperationContract(Action = "http://kactus/IKSoRevacWCF/EjecutarSQL",
            ReplyAction = "http://kactus/IKSoRevacWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
