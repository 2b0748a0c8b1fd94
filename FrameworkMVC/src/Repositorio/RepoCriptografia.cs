/*
 * Returns a fixed public key string from a static accessor.
 */
namespace FrameworkMVC.Repositorio
{
    public static class RepoCriptografia
    {
        public static string ChavePublica() => "CHAVE_PUBLICA_PLACEHOLDER";
    }
}
