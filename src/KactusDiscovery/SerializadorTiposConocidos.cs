/// <summary>
/// Nombre Clase:      SerializadorTiposConocidos
/// Objetivo General:  El WCF de Mono no entrega al DataContractSerializer los ServiceKnownType
///                    de las operaciones síncronas; sin ellos un object[] dentro de un valor
///                    de tipo object no se serializa. Cada operación recibe este comportamiento,
///                    que pasa sus tipos conocidos al serializador. Lo usan el cliente y el servidor.
/// </summary>
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    public class SerializadorTiposConocidos : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription operacion;

        public SerializadorTiposConocidos(OperationDescription operacion) : base(operacion)
        {
            this.operacion = operacion;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns,
            IList<Type> knownTypes)
        {
            // Union adds the operation's known types without duplicating ones the caller already
            // passed.
            return base.CreateSerializer(type, name, ns, knownTypes.Union(operacion.KnownTypes).ToList());
        }

        /// Nombre método:      Aplicar()
        /// Objetivo General:   Reemplaza el serializador de cada operación del contrato
        public static void Aplicar(ContractDescription contrato)
        {
            foreach (var operacion in contrato.Operations)
            {
                // The default behaviour is removed first so that only this subclass supplies the
                // serializer.
                operacion.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operacion.Behaviors.Add(new SerializadorTiposConocidos(operacion));
            }
        }
    }
}
