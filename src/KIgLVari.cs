/*
 * Exposes a remote service to COM clients: each public method forwards its arguments over the
 * single service channel held in com and turns service errors into COMException. Set_Appserver
 * must be called first, because it creates that channel and records the host and port;
 * ProgramLogin then records the login payload. When a call fails with a communication error,
 * several methods call InicializaServer, which rebuilds the channel from the stored host and port,
 * replays the stored login, and sends the request once more. COM variants are adapted along the
 * way: DBNull inputs become one-element arrays holding an empty string, and AS_ApplyUpdates turns
 * a null result into DBNull. Dispose closes the channel, or aborts it if it has faulted.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using System.ServiceModel.Description;


namespace KIgLVariBD
{
    /// <summary>
    /// COM clients can create this class through its ProgId. AutoDual generates a class interface
    /// containing every public member, so COM clients reach the AS_ methods as well as the
    /// IKIgLVari ones.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("AFA4BF54-96E9-4EEB-B925-60DB0589B79D")]
    [ProgId("KIgLVariBD.KIgLVari")]
  public class KIgLVari: IKIgLVari, Midas.IAppServer, IDisposable
  {
      /// <summary>
      /// Fixed text appended to the exception type name when a communication failure or timeout is
      /// reported instead of retried.
      /// </summary>
      String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

      /// <summary>
      /// Channel to the service. It is null until Set_Appserver runs and is replaced on every
      /// Set_Appserver call, including the calls made by InicializaServer.
      /// </summary>
      private ServiceReference.IKIgLVariWCF com;
      /// <summary>
      /// Login payload saved by ProgramLogin so that InicializaServer can replay it after the
      /// channel is rebuilt.
      /// </summary>
      private object g_data_in;
      /// <summary>
      /// Receives the outputs of a replayed login; g_Txterror becomes the COMException message when
      /// that login returns 1.
      /// </summary>
      private object g_data_out;
      private string g_Txterror;
      /// <summary>
      /// Endpoint remembered by Set_Appserver so that InicializaServer can reuse it.
      /// </summary>
      private string g_host;
      private string g_port;

      public KIgLVari()
      {                 
      }

      /// <summary>
      /// Reconnects and logs in again with the stored endpoint and payload, so it only works after
      /// both Set_Appserver and ProgramLogin have run once. A login result of 1 counts as failure;
      /// ProgramLogin returns 0 for communication errors and timeouts, so those cases do not throw
      /// here.
      /// </summary>
      private void InicializaServer()
      {
          Set_Appserver(g_host, g_port);
          // The replayed login writes into g_data_out and g_Txterror, which leaves the caller's
          // own output variables untouched.
          if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
          {
              // The service's error text becomes the COM error message, and the caller's pending
              // request is not sent again.
              throw new COMException(g_Txterror);
          }
      }

      public void Set_Appserver(string host, string port)
      {
          g_host = host;
          g_port = port;
          // Each call builds a new channel for the service. The previous channel is aborted
          // first.
          if (com != null)
              ((ICommunicationObject)com).Abort();
          com = new ServiceWrapper<ServiceReference.IKIgLVariWCF>(host, port).Channel;
          ((ICommunicationObject)com).Faulted += OnChannelFaulted;
      }
      
      /// <summary>
      /// A null result is returned as DBNull.Value, so a COM caller gets a database null instead of
      /// an empty reference; the retry after a communication error maps its result the same way.
      /// </summary>
      public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
      {
          try
          {
              object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
              if (result == null)
                  return System.DBNull.Value;
              else
                  return result;
          }
          catch (FaultException ex)
          {
              // FaultException derives from CommunicationException, so this handler must come
              // before the next one; faults raised by the server are passed on without a retry.
              throw new COMException(ex.Message);
          }
          catch (CommunicationException)
          {
              // Rebuilds the channel, logs in again, then sends the delta a second time. An
              // exception from this retry is thrown inside a catch block, so it bypasses the
              // handlers below and reaches the caller unwrapped; the same holds for every retry in
              // this class.
              InicializaServer();
              object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
              if (result == null)
                  return System.DBNull.Value;
              else
                  return result;
          }
          catch (TimeoutException ex)
          {
              // The server may already have applied the delta, so it is not sent again: the
              // channel is rebuilt and the timeout is reported with the fixed Message text.
              InicializaServer();
              throw new COMException(ex.GetType().FullName + Message);
          }
          catch (Exception ex)
          {
              // Any other exception is reported as its type name followed directly by its message,
              // with no separator.
              throw new COMException(ex.GetType().FullName + ex.Message);
          }
      }


      /// <summary>
      /// Normalises the COM inputs before the call: a null CommandText becomes an empty string, and
      /// Params is always passed as an object array. For example, DBNull becomes the array {""}, a
      /// scalar 7 becomes {7}, and an existing array is passed unchanged.
      /// </summary>
      public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
      {

        if (CommandText == null) { CommandText = ""; };
        // A DBNull is first turned into an empty string, so the branch below wraps it as {""}.
        if (Params is System.DBNull) { Params = ""; };


        object[] caux;
        if (Params is object[] && (Params is System.DBNull) == false)
        {
            caux = (object[])Params;
        }
        else
        {
            caux = new object[1];
            caux[0] = Params;
        }

        try
        {
          object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref caux, ref OwnerData);
          // The caller's Params is reset to an empty string, and any values the service returns
          // through caux are not copied back.
          Params = "";
          return result;
        }
        catch (FaultException ex)
        {
            throw new COMException(ex.Message);
        }
        catch (CommunicationException)
        {
            InicializaServer();
            object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref caux, ref OwnerData);
            Params = "";
            return result;
        }
        catch (TimeoutException)
        {
            // Unlike AS_ApplyUpdates, a timeout here also rebuilds the channel and repeats the
            // request once.
            InicializaServer();
            object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref caux, ref OwnerData);
            Params = "";
            return result;
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + ex.Message);
        }
      }
      


      /// <summary>
      /// A DBNull Data becomes a one-element array holding an empty string, and any other value
      /// must already be an object array. That cast runs before the try block, so an
      /// InvalidCastException reaches the caller unwrapped.
      /// </summary>
      public object AS_DataRequest(string ProviderName, object Data)
      {

        object[] caux;
        if ((Data is System.DBNull) == false)
        {
            caux = (object[])Data;
        }
        else
        {
            caux = new object[1];
            caux[0] = "";
        }

        try
        {
            return com.AS_DataRequest(ProviderName, caux);
        }
        catch (FaultException ex)
        {
            throw new COMException(ex.Message);
        }
        catch (CommunicationException)
        {
            InicializaServer();
            return com.AS_DataRequest(ProviderName, caux);
        }
        catch (TimeoutException ex)
        {
            // Timeouts are reported with the fixed Message text and are not retried.
            throw new COMException(ex.GetType().FullName + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + ex.Message);
        }
      }
      


      /// <summary>
      /// Follows the AS_DataRequest pattern without input conversion: one retry after a
      /// communication error and no retry on timeout.
      /// </summary>
      public object AS_GetProviderNames()
      {
        try
        {
            return com.AS_GetProviderNames();
        }
        catch (FaultException ex)
        {
            throw new COMException(ex.Message);
        }
        catch (CommunicationException)
        {
            InicializaServer();
            return com.AS_GetProviderNames();
        }
        catch (TimeoutException ex)
        {
            throw new COMException(ex.GetType().FullName + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + ex.Message);
        }
      }
    


      /// <summary>
      /// Follows the same pattern as AS_GetProviderNames, forwarding OwnerData by reference.
      /// </summary>
      public object AS_GetParams(string ProviderName, ref object OwnerData)
      {
        try
        {
            return com.AS_GetParams(ProviderName, ref OwnerData);
        }
        catch (FaultException ex)
        {
            throw new COMException(ex.Message);
        }
        catch (CommunicationException)
        {
            InicializaServer();
            return com.AS_GetParams(ProviderName, ref OwnerData);
        }
        catch (TimeoutException ex)
        {
            throw new COMException(ex.GetType().FullName + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + ex.Message);
        }
      }
      


      /// <summary>
      /// Row is forwarded as received, with no array conversion; error handling matches
      /// AS_GetParams.
      /// </summary>
      public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
      {
          try
          {
              return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
          }
          catch (FaultException ex)
          {
              throw new COMException(ex.Message);
          }
          catch (CommunicationException)
          {
              InicializaServer();
              return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
          }
          catch (TimeoutException ex)
          {
              throw new COMException(ex.GetType().FullName + Message);
          }
          catch (Exception ex)
          {
              throw new COMException(ex.GetType().FullName + ex.Message);
          }
      }
      

      /// <summary>
      /// Communication errors are not retried here. They are reported as a COMException carrying
      /// only the exception's message, without its type name.
      /// </summary>
      public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
      {
          try
          {
              com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData); 
          }
          catch (FaultException ex)
          {
              throw new COMException(ex.Message);
          }
          catch (CommunicationException ex)
          {
              throw new COMException(ex.Message);
          }
          catch (TimeoutException ex)
          {
              throw new COMException(ex.GetType().FullName + Message); 
          }
          catch (Exception ex)
          {
              throw new COMException(ex.GetType().FullName + ex.Message);
          }
      }
    
      /// <summary>
      /// Saves the payload before anything can fail, so a later InicializaServer replays this
      /// login. The payload must be an object array. Communication errors and timeouts return 0,
      /// with their message in p_txtError and p_data_out set to 0, instead of throwing; faults and
      /// other errors throw COMException.
      /// </summary>
      public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
      {
        try
        {
            g_data_in = p_data_in;

            object[] pDataINGen;
            pDataINGen = (object[])p_data_in;


            System.Object[] vDataOutGen; 
            // The service's result code is returned unchanged; InicializaServer treats 1 as a
            // failed login.
            int vRetorno = com.ProgramLogin(pDataINGen, out vDataOutGen, out p_txtError);
            p_data_out = vDataOutGen;

            return vRetorno;

            
        }
        catch (FaultException ex)
        {
            throw new COMException(ex.Message);
        }
        catch (CommunicationException ex)
        {
            // The caller sees this failure only through p_txtError, because the return value is 0,
            // which InicializaServer does not treat as a failed login.
            p_data_out = 0;
            p_txtError = ex.Message;
            return 0;
        }
        catch (TimeoutException ex)
        {
            p_data_out = 0;
            p_txtError = ex.Message;      
            return 0;
        }
        catch (Exception ex)
        {
            throw new COMException(ex.Message);
        }
      }


      /// <summary>
      /// A DBNull input becomes the array {""}, and anything else must be an object array; that
      /// cast runs outside the try block. Neither communication errors nor timeouts are retried
      /// here.
      /// </summary>
      public int Generic(object pDataIN, out object pDataOUT)
      {

        object[] pDataINGen;
        if ( pDataIN is System.DBNull )
        {
            pDataINGen = new object[1];
            pDataINGen[0] = "";
        }
        else
        {
            pDataINGen = (object[])pDataIN;
        }


        try
        {
            System.Object[] vDataOutGen;
            int vRetorno = com.Generic(pDataINGen, out vDataOutGen);
            pDataOUT = vDataOutGen;
            return vRetorno;
        }
        catch (FaultException ex)
        {
            throw new COMException(ex.Message);
        }
        catch (CommunicationException ex)
        {
          throw new COMException(ex.GetType().FullName + Message);
        }
        catch (TimeoutException ex)
        {
          throw new COMException(ex.GetType().FullName + Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + ex.Message);
        }
      }



      /// <summary>
      /// Each method from here down to AsignaEmpresa forwards its call once and never retries.
      /// Apart from faults, which pass their message alone, the reported text puts two spaces
      /// between the exception type name and the message.
      /// </summary>
      public System.DateTime BuscarFechaServidor()
      {
        try
        {
            return com.BuscarFechaServidor();
        }
        catch (FaultException ex)
        {
            throw new COMException(ex.Message);
        }
        catch (CommunicationException ex)
        {
          throw new COMException(ex.GetType().FullName + "  " + this.Message);
        }
        catch (TimeoutException ex)
        {
          throw new COMException(ex.GetType().FullName + "  " + this.Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + ex.Message);
        }
      }
    


      public void ActualizarSalidas(System.String pStCodProg)
      {

        try
        {
            com.ActualizarSalidas(pStCodProg);
        }
        catch (FaultException ex)
        {
            throw new COMException(ex.Message);
        }
        catch (CommunicationException ex)
        {
          throw new COMException(ex.GetType().FullName + "  " + this.Message);
        }
        catch (TimeoutException ex)
        {
          throw new COMException(ex.GetType().FullName + "  " + this.Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + ex.Message);
        }
      }


      /// <summary>
      /// The program array is cast inside the try block, so a non-array input surfaces as a
      /// COMException naming InvalidCastException; GenerarRMT and AsignaEmpresa cast the same way.
      /// </summary>
      public void BuscarPathProgramaArreglo(object pArrPrograma, System.String pStParams, System.String pStTipUsua, System.String pStCodUsua, out object pDataOUT)
      {

        try
        {
            object[] pArrProgramaGen = (object[])pArrPrograma;          
            
            System.Object[] vDataOutGen;
            com.BuscarPathProgramaArreglo(pArrProgramaGen, pStParams, pStTipUsua, pStCodUsua, out vDataOutGen );
            pDataOUT = vDataOutGen;
        }
        catch (FaultException ex)
        {
            throw new COMException(ex.Message);
        }
        catch (CommunicationException ex)
        {
          throw new COMException(ex.GetType().FullName + "  " + this.Message);
        }
        catch (TimeoutException ex)
        {
          throw new COMException(ex.GetType().FullName + "  " + this.Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + ex.Message);
        }

      }
    


      public int GenerarRMT(object pDataIN)
      {

        try
        {
            object[] pDataINGen = (object[])pDataIN;
            return com.GenerarRMT(pDataINGen);
        }
        catch (FaultException ex)
        {
            throw new COMException(ex.Message);
        }
        catch (CommunicationException ex)
        {
          throw new COMException(ex.GetType().FullName + "  " + this.Message);
        }
        catch (TimeoutException ex)
        {
          throw new COMException(ex.GetType().FullName + "  " + this.Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + ex.Message);
        }
      }
    

      public void AsignaEmpresa(object pDataIN)
      {

        try
        {
            object[] pDataINGen;
            pDataINGen = (object[])pDataIN;
            com.AsignaEmpresa(pDataINGen);
        }
        catch (FaultException ex)
        {
            throw new COMException(ex.Message);
        }
        catch (CommunicationException ex)
        {
          throw new COMException(ex.GetType().FullName + "  " + this.Message);
        }
        catch (TimeoutException ex)
        {
          throw new COMException(ex.GetType().FullName + "  " + this.Message);
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + ex.Message);
        }

      }
    


      /// <summary>
      /// After a communication error or a timeout, the channel is rebuilt, the login replayed and
      /// the request sent once more. The retry's result, output array and error text are returned
      /// as if they came from the first call.
      /// </summary>
      public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
      {
        try
        {
            object[] pDataINGen = (object[])pDataIN;
            System.Object[] vDataOutGen; 
            
            int vRetorno = com.EjecutarSQL(pDataINGen, out vDataOutGen, out pStError);
            pDataOUT = vDataOutGen;
            return vRetorno; 
        }
        catch (FaultException ex)
        {
            throw new COMException(ex.Message);
        }
        catch (CommunicationException)
        {
            InicializaServer();
            object[] pDataINGen = (object[])pDataIN;
            System.Object[] vDataOutGen;

            int vRetorno = com.EjecutarSQL(pDataINGen, out vDataOutGen, out pStError);
            pDataOUT = vDataOutGen;
            return vRetorno;
        }
        catch (TimeoutException)
        {
            InicializaServer();
            object[] pDataINGen = (object[])pDataIN;
            System.Object[] vDataOutGen;

            int vRetorno = com.EjecutarSQL(pDataINGen, out vDataOutGen, out pStError);
            pDataOUT = vDataOutGen;
            return vRetorno;
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + ex.Message);
        }

      }
    


      /// <summary>
      /// As in ProgramLogin, communication errors and timeouts are not retried: the method returns
      /// 0, with the exception message in pStError and pDataOut set to 0.
      /// </summary>
      public int Procesar(object pDataIn, out object pDataOut, out string pStError)
      {

        try
        {
            object[] pDataINGen = (object[])pDataIn;
            System.Object[] vDataOutGen; 
            
            int vRetorno = com.Procesar(pDataINGen, out vDataOutGen, out pStError);
            pDataOut = vDataOutGen;
            return vRetorno;
        }
        catch (FaultException ex)
        {
            throw new COMException(ex.Message);
        }
        catch (CommunicationException ex)
        {
            pDataOut = 0;
            pStError = ex.Message;      
            return 0;
        }
        catch (TimeoutException ex)
        {
            pDataOut = 0;
            pStError = ex.Message;      
            return 0;
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + ex.Message);
        }

      }
    


      /// <summary>
      /// Retries once after a communication error or timeout, in the same way as EjecutarSQL.
      /// </summary>
      public int Progreso(object pDataIn, out object pDataOut, out string pStError)
      {
        try
        {
            object[] pDataINGen = (object[])pDataIn;
            System.Object[] vDataOutGen; 
            int vRetorno = com.Progreso(pDataINGen, out vDataOutGen, out pStError);
            pDataOut = vDataOutGen;
            return vRetorno; 
        }
        catch (FaultException ex)
        {
            throw new COMException(ex.Message);
        }
        catch (CommunicationException)
        {
            InicializaServer();
            object[] pDataINGen = (object[])pDataIn;
            System.Object[] vDataOutGen;
            int vRetorno = com.Progreso(pDataINGen, out vDataOutGen, out pStError);
            pDataOut = vDataOutGen;
            return vRetorno;
        }
        catch (TimeoutException)
        {
            InicializaServer();
            object[] pDataINGen = (object[])pDataIn;
            System.Object[] vDataOutGen;
            int vRetorno = com.Progreso(pDataINGen, out vDataOutGen, out pStError);
            pDataOut = vDataOutGen;
            return vRetorno;
        }
        catch (Exception ex)
        {
            throw new COMException(ex.GetType().FullName + "  " + ex.Message);
        }
      }


      /// <summary>
      /// Close on a faulted WCF channel throws, so a faulted channel is aborted instead. A channel
      /// that Set_Appserver never created is skipped.
      /// </summary>
      public void Dispose()
      {

          if (com != null)
          {
              if (((IClientChannel)com).State == CommunicationState.Faulted)
                  ((IClientChannel)com).Abort();
              else
                  ((ICommunicationObject)com).Close();
          }


      }

      void OnChannelFaulted(object sender, EventArgs e)

      {

      }
  }

}
