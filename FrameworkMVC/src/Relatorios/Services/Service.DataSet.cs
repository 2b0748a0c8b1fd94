/*
 * Loads report data into a shared static DataSet: each configured SQL query runs through one
 * reused command and adapter, and its result becomes a table named after its entry. Images are
 * decoded from base64 into byte-array columns on the ConfiguracaoRelatorio table, and relations
 * then link tables through the configured field pairs. The adapter and DataSet in DatasetRelatorio
 * are replaced on every call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using FrameworkMVC.Relatorios.Repositorio;

namespace FrameworkMVC.Relatorios.Services
{
    internal class ServiceDataset
    {
       /// <summary>
       /// The connection must be closed on entry, because it is opened and closed once per query.
       /// </summary>
       public static void ConfiguraDataSetComum(SqlConnection conn)
        {
            SqlCommand commandRelatorio = conn.CreateCommand();
            DatasetRelatorio.DataAdapterRelatorio = new SqlDataAdapter();
            DatasetRelatorio.DsRelatorio = new System.Data.DataSet();
            foreach (var selectComand in RepoParametro.ParametroArquivo.DataSet)
            {
                string select = selectComand.Sql;
                // An entry with empty SQL creates no table.
                if (string.IsNullOrEmpty(select))
                    continue;
                commandRelatorio.CommandText = select;
                DatasetRelatorio.DataAdapterRelatorio.SelectCommand = commandRelatorio;
                conn.Open();
                DatasetRelatorio.DataAdapterRelatorio.Fill(DatasetRelatorio.DsRelatorio, selectComand.Nome);
                if (selectComand.Nome == "ConfiguracaoRelatorio")
                {
                   foreach (var imagemComand in RepoParametro.ParametroArquivo.Imagens ?? new List<Models.ImagemRelatorio>())
                   {
                       var columnConfiguracao = new DataColumn(imagemComand.Nome);
                       columnConfiguracao.DataType = System.Type.GetType("System.Byte[]");
                       columnConfiguracao.AllowDBNull = true;
                       columnConfiguracao.Caption = imagemComand.Nome;
                       DatasetRelatorio.DsRelatorio.Tables["ConfiguracaoRelatorio"].Columns.Add(columnConfiguracao);
                       var imagemPixel = Convert.FromBase64String(imagemComand.Imagem64);
                       // Each image is stored in the first row, so the configuration query must
                       // return at least one row.
                       DatasetRelatorio.DsRelatorio.Tables["ConfiguracaoRelatorio"].Rows[0][imagemComand.Nome] = imagemPixel;
                   }
                }
                conn.Close();
            }

            // Cria os relacionamentos
            foreach (var ligacaoComand in RepoParametro.ParametroArquivo.Ligacoes)
            {
                // Relations are built only after every table is loaded, since they look tables up
                // by name.
                var parentColumn = new List<DataColumn>();
                var childColumn = new List<DataColumn>();
                foreach (var itemLigacao in ligacaoComand.ItemsLigacao)
                {
                    parentColumn.Add(DatasetRelatorio.DsRelatorio.Tables[ligacaoComand.ComandoPai].Columns[itemLigacao.CampoPai]);
                    childColumn.Add(DatasetRelatorio.DsRelatorio.Tables[ligacaoComand.ComandoFilho].Columns[itemLigacao.CampoFilho]);
                }
                // Fields are paired by position. For example, parent "Pedido" and child "Item"
                // give the relation "Pedido#Item", which is created without constraints.
                DatasetRelatorio.DsRelatorio.Relations.Add($"{ligacaoComand.ComandoPai}#{ligacaoComand.ComandoFilho}", parentColumn.ToArray(), childColumn.ToArray(), false);
            }
        }
    }
}
