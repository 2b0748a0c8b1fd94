/*
 * Data types naming a parent and a child command as strings, with the field pairs that join them.
 */
using System.Collections.Generic;

namespace FrameworkMVC.Relatorios.Models
{
    public class LigacaoSelect
    {
        public virtual string ComandoPai { get; set; }

        public virtual string ComandoFilho { get; set; }

        public virtual List<ItemLigacao> ItemsLigacao { get; set; }

        /// <summary>
        /// Starts ItemsLigacao as an empty list so callers can add items without a null check.
        /// </summary>
        public LigacaoSelect()
		{
            this.ItemsLigacao = new List<ItemLigacao>();
		}
    }

    public class ItemLigacao
    {
        public virtual string CampoPai { get; set; }

        public virtual string CampoFilho { get; set; }
    }
}
