/*
 * Plain data holder pairing a name with a SQL text string.
 */
namespace FrameworkMVC.Relatorios.Models
{
    public class ComandoSelect
    {
        public string Nome { get; set; }

        public string Sql { get; set; }
    }
}
