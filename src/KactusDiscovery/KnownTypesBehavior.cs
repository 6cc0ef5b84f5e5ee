using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel.Description;


namespace KactusDiscovery
{
    /// <summary>
    /// Mono hands the known types of an operation (ServiceKnownType on a method, such as object[]
    /// for an object parameter) to the serializer only for asynchronous methods. This behavior
    /// hands them over for every operation of a contract, as .NET Framework does.
    /// </summary>
  public class KnownTypesBehavior : DataContractSerializerOperationBehavior
  {
      private readonly OperationDescription operation;

      public KnownTypesBehavior(OperationDescription operation) : base(operation)
      {
          this.operation = operation;
      }

      public static void Apply(ContractDescription contract)
      {
          foreach (OperationDescription operation in contract.Operations)
          {
              operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
              operation.Behaviors.Add(new KnownTypesBehavior(operation));
          }
      }

      public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
      {
          return base.CreateSerializer(type, name, ns, operation.KnownTypes);
      }
  }
}
