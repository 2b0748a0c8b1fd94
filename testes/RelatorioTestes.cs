using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using FrameworkMVC.Relatorios.Models;
using FrameworkMVC.Relatorios.Repositorio;
using FrameworkMVC.Relatorios.Services;
using Xunit;

namespace FrameworkMVC.Testes
{
    /// <summary>
    /// Through the stand-ins on exemplo.json; one class, so that xunit runs these tests on the statics in sequence.
    /// </summary>
    public class RelatorioTestes
    {
        static RelatorioTestes()
        {
            // Sessions come from the sessoes folder, and the database is a new empty temporary
            // file, so every row seen comes from the session's SQL.
            Stubs.Program.Iniciar("sessoes", Path.GetTempFileName());
            RepoParametro.Url = "http://127.0.0.1:5080/";
        }

        [Fact]
        public void AtualizarFromWebApiEConfiguraDataSetComum()
        {
            RepoParametro.Sessao = "exemplo";
            RepoParametro.AtualizarFromWebApi();
            Assert.Equal(4, RepoParametro.ParametroArquivo.DataSet.Count);

            ServiceDataset.ConfiguraDataSetComum(new SqlConnection(RepoParametro.ParametroArquivo.Conexao));

            var tabelas = DatasetRelatorio.DsRelatorio.Tables;
            Assert.Equal(new[] { "ConfiguracaoRelatorio", "Cliente", "Venda" }, tabelas.Cast<System.Data.DataTable>().Select(tabela => tabela.TableName));
            Assert.Equal(new object[] { 2L, "Bruno" }, tabelas["Cliente"].Rows[1].ItemArray);
            var vendas = tabelas["Cliente"].Rows[0].GetChildRows("Cliente#Venda");
            Assert.Equal(new[] { 10.5, 4.25 }, vendas.Select(venda => (double)venda["Valor"]));
            Assert.Equal(Convert.FromBase64String(RepoParametro.ParametroArquivo.Imagens[0].Imagem64), tabelas["ConfiguracaoRelatorio"].Rows[0]["Logotipo"]);

            // With no images, the configuration table is expected to keep a single column, without
            // Logotipo.
            RepoParametro.ParametroArquivo.Imagens = null;
            ServiceDataset.ConfiguraDataSetComum(new SqlConnection(RepoParametro.ParametroArquivo.Conexao));
            Assert.Single(DatasetRelatorio.DsRelatorio.Tables["ConfiguracaoRelatorio"].Columns);
        }

        [Fact]
        public void SessaoDesconhecidaLancaWebExceptionEMantemParametros()
        {
            var parametros = new ParametrosLayoutRelatorio();
            RepoParametro.ParametroArquivo = parametros;
            RepoParametro.Sessao = "desconhecida";
            Assert.Throws<WebException>(RepoParametro.AtualizarFromWebApi);
            Assert.Same(parametros, RepoParametro.ParametroArquivo);
        }

        [Fact]
        public void ConsultaComErroLancaSqlException()
        {
            RepoParametro.Sessao = "exemplo";
            RepoParametro.AtualizarFromWebApi();
            RepoParametro.ParametroArquivo.DataSet[1].Sql = "SELEC 1";
            var erro = Assert.Throws<SqlException>(() => ServiceDataset.ConfiguraDataSetComum(new SqlConnection(RepoParametro.ParametroArquivo.Conexao)));
            Assert.Contains("SELEC", erro.Message);
        }
    }
}
