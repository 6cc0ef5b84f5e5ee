/*
 * Declares the COM-visible contract, fixed by its Guid, that KIgLVari implements for COM clients.
 * Payloads are typed as object so that COM variants can pass through, and the implementation casts
 * them to object arrays before forwarding them to the service.
 */
using System;
using System.Runtime.InteropServices;


namespace KIgLVariBD
{
    [ComVisible(true)]
    [Guid("3DD4EA11-2F49-401A-9134-7ADD2189687E")]
  public interface IKIgLVari
  {

    void Set_Appserver(string host, string port);  
    int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
    int Generic(object pDataIN, out object pDataOUT);
    DateTime BuscarFechaServidor();
    void ActualizarSalidas(string pStCodProg);
    void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
    int GenerarRMT(object pDataIN);
    void AsignaEmpresa(object pDataIN);
    int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    int Procesar(object pDataIn, out object pDataOut, out string pStError);
    int Progreso(object pDataIn, out object pDataOut, out string pStError);
  }
}
