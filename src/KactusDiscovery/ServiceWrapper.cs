/// <summary>
/// Nombre Clase:      ServiceWrapper
/// Objetivo General:  Abre el canal WCF con sesión hacia el servidor de aplicaciones Kactus
///                    (net.tcp, sin seguridad) para el contrato T.
/// </summary>
using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        /// Nombre método:      ServiceWrapper()
        /// Objetivo General:   Crea la fábrica de canales y el canal hacia el servidor
        /// Recibo parámetros:  servidor (nombre o dirección del servidor), puerto (puerto TCP)
        public ServiceWrapper(string servidor, string puerto)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress(String.Format("net.tcp://{0}:{1}/KSoRevacWCF", servidor, puerto)));
            // Must run before CreateChannel, which opens the factory and fixes the contract's
            // behaviours.
            SerializadorTiposConocidos.Aplicar(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
