/*
 * Declares one method, obterCaminho, mapping nomeArquivoBanco to a string.
 */
namespace classesAPP
{
    public interface interfaceCaminho
    {
        string obterCaminho(string nomeArquivoBanco);
    }
}
