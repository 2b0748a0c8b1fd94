/*
 * Data bundle for a report layout: a connection string, ids, a dynamic flag, named SQL commands,
 * links between them and named images. Only the top class is marked serializable.
 */
using System.Collections.Generic;

namespace FrameworkMVC.Relatorios.Models
{
    [System.Serializable()]
    public class ParametrosLayoutRelatorio
    {
        public string Conexao { get; set; }

        public string IdRelatorio { get; set; }

        public string IdLayout { get; set; }

        public bool Dinamico { get; set; }

        public List<ComandoSelect> DataSet { get; set; }

        public List<LigacaoSelect> Ligacoes { get; set; }

        public List<ImagemRelatorio> Imagens { get; set; }

        /// <summary>
        /// Only DataSet and Ligacoes start as empty lists; Imagens stays null until it is assigned.
        /// </summary>
        public ParametrosLayoutRelatorio()
        {
            this.DataSet    =   new List<ComandoSelect>();
            this.Ligacoes   =   new List<LigacaoSelect>();
        }
    }

    public class ImagemRelatorio
    {
        public string Nome { get; set; }
        
        public string Imagem64 { get; set; }
    }
}
