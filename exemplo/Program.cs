/*
 * Given margem as the first argument, this parses the next five arguments as invariant-culture
 * numbers and prints the profit margin they give. Otherwise the first two arguments are the web
 * API address and the session. The parameters are fetched, and the common report DataSet is built
 * over the connection string they carry. Every table is then printed with its columns and rows,
 * and every relation with each parent row and its children. Url and Sessao must be set before
 * AtualizarFromWebApi runs, and that call must come before ParametroArquivo is read.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using FrameworkMVC.FuncoesRelatorio.Calculo;
using FrameworkMVC.Relatorios.Repositorio;
using FrameworkMVC.Relatorios.Services;

namespace FrameworkMVC.Exemplo
{
    /// <summary>
    /// Does the libraries' callers' part: prints a margin, or builds a session's report DataSet and prints it.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args[0] == "margem")
            {
                // The first two numbers are cast to int, so 1.9 becomes type 1.
                var numeros = args.Skip(1).Select(numero => double.Parse(numero, CultureInfo.InvariantCulture)).ToArray();
                Console.WriteLine(Calculo.CalculaMargemLucro((int)numeros[0], (int)numeros[1], numeros[2], numeros[3], numeros[4]).ToString(CultureInfo.InvariantCulture));
                return;
            }
            RepoParametro.Url = args[0];
            RepoParametro.Sessao = args[1];
            RepoParametro.AtualizarFromWebApi();
            ServiceDataset.ConfiguraDataSetComum(new SqlConnection(RepoParametro.ParametroArquivo.Conexao));
            foreach (DataTable tabela in DatasetRelatorio.DsRelatorio.Tables)
            {
                Console.WriteLine(tabela.TableName + ": " + string.Join(" | ", tabela.Columns.Cast<DataColumn>()));
                foreach (DataRow linha in tabela.Rows)
                    Console.WriteLine("  " + Linha(linha));
            }
            foreach (DataRelation relacao in DatasetRelatorio.DsRelatorio.Relations)
            {
                Console.WriteLine(relacao.RelationName);
                foreach (DataRow pai in relacao.ParentTable.Rows)
                    Console.WriteLine("  " + Linha(pai) + " -> " + string.Join("; ", pai.GetChildRows(relacao).Select(Linha)));
            }
        }

        private static string Linha(DataRow linha)
        {
            // Byte arrays, such as an image column, print as their length instead of their
            // contents.
            return string.Join(" | ", linha.ItemArray.Select(valor => valor is byte[] bytes ? bytes.Length + " bytes" : Convert.ToString(valor, CultureInfo.InvariantCulture)));
        }
    }
}
