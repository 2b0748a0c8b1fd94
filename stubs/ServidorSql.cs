// Stand-in for SQL Server: enough of its wire protocol (TDS 7.4) for System.Data.SqlClient to log in and run
// plain SQL batches, each on SQLite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;

namespace FrameworkMVC.Stubs
{
    public static class ServidorSql
    {
        public static void Iniciar(string banco, int porta)
        {
            var listener = new TcpListener(IPAddress.Loopback, porta);
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    var cliente = await listener.AcceptTcpClientAsync();
                    _ = Task.Run(() => Atender(cliente, banco));
                }
            });
        }

        private static void Atender(TcpClient cliente, string banco)
        {
            using (cliente)
            using (var conexao = new SqliteConnection("Data Source=" + banco))
            {
                var rede = cliente.GetStream();
                var cabecalho = new byte[8];
                conexao.Open();
                while (true)
                {
                    // A message is the payloads of its packets, up to the one marked end of message.
                    var mensagem = new MemoryStream();
                    do
                    {
                        if (rede.ReadAtLeast(cabecalho, 8, false) < 8)
                            return;
                        var pacote = new byte[(cabecalho[2] << 8 | cabecalho[3]) - 8];
                        rede.ReadExactly(pacote);
                        mensagem.Write(pacote);
                    }
                    while ((cabecalho[1] & 1) == 0);

                    var resposta = new BinaryWriter(new MemoryStream());
                    // Only pre-login, login and SQL batch messages get their own answer; every
                    // other type, RPC calls included, gets just a DONE token, where SQL Server
                    // would carry it out.
                    if (cabecalho[0] == 0x12)
                        resposta.Write(new byte[] { 1, 0, 6, 0, 1, 0xFF, 2 });
                    else if (cabecalho[0] == 0x10)
                    {
                        // Every login succeeds without its name, password or database being read,
                        // unlike SQL Server, which checks them.
                        resposta.Write(new byte[] { 0xAD, 22, 0, 1, 0x74, 0, 0, 4 });
                        Nome(resposta, "SQLite");
                        resposta.Write(0x10);
                        Done(resposta, 0, 0, 0);
                    }
                    else if (cabecalho[0] == 0x01)
                    {
                        var lote = mensagem.ToArray();
                        int cabecalhos = BitConverter.ToInt32(lote);
                        Executar(resposta, conexao, Encoding.Unicode.GetString(lote, cabecalhos, lote.Length - cabecalhos));
                    }
                    else
                        Done(resposta, 0x20, 0, 0);

                    var dados = ((MemoryStream)resposta.BaseStream).ToArray();
                    for (int inicio = 0, tamanho; inicio < dados.Length; inicio += tamanho)
                    {
                        tamanho = Math.Min(4088, dados.Length - inicio);
                        rede.Write(new byte[] { 4, (byte)(inicio + tamanho == dados.Length ? 1 : 0), (byte)((tamanho + 8) >> 8), (byte)(tamanho + 8), 0, 0, 1, 0 });
                        rede.Write(dados, inicio, tamanho);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the batch's result sets and row count, or only an error when SQLite fails.
        /// </summary>
        private static void Executar(BinaryWriter resposta, SqliteConnection conexao, string sql)
        {
            try
            {
                // The batch runs as SQLite SQL, not T-SQL, so only text that SQLite accepts
                // succeeds.
                using var leitor = new SqliteCommand(sql, conexao).ExecuteReader();
                do
                {
                    if (leitor.FieldCount > 0)
                        ResultSet(resposta, leitor);
                }
                while (leitor.NextResult());
                Done(resposta, 0x10, 0, Math.Max(leitor.RecordsAffected, 0));
            }
            catch (Exception erro)
            {
                resposta.BaseStream.SetLength(0);
                resposta.Write((byte)0xAA);
                resposta.Write((ushort)(14 + 2 * erro.Message.Length));
                resposta.Write(new byte[] { 0x50, 0xC3, 0, 0, 1, 16 });
                resposta.Write((ushort)erro.Message.Length);
                resposta.Write(Encoding.Unicode.GetBytes(erro.Message));
                resposta.Write(new byte[6]);
                Done(resposta, 2, 0, 0);
            }
        }

        /// <summary>
        /// SQLite types each value: a column takes the type of its first non-null value, nvarchar where it has none.
        /// </summary>
        private static void ResultSet(BinaryWriter resposta, SqliteDataReader leitor)
        {
            var linhas = new List<object[]>();
            while (leitor.Read())
            {
                linhas.Add(new object[leitor.FieldCount]);
                leitor.GetValues(linhas[^1]);
            }
            var tipos = new Type[leitor.FieldCount];
            resposta.Write((byte)0x81);
            resposta.Write((ushort)tipos.Length);
            for (int i = 0; i < tipos.Length; i++)
            {
                tipos[i] = linhas.Find(linha => linha[i] != DBNull.Value)?[i].GetType() ?? typeof(string);
                resposta.Write(0);
                resposta.Write((ushort)1);
                resposta.Write(tipos[i] == typeof(long) ? new byte[] { 0x26, 8 }
                    : tipos[i] == typeof(double) ? new byte[] { 0x6D, 8 }
                    : tipos[i] == typeof(byte[]) ? new byte[] { 0xA5, 0x40, 0x1F }
                    : new byte[] { 0xE7, 0x40, 0x1F, 9, 4, 0xD0, 0, 0x34 });
                Nome(resposta, leitor.GetName(i));
            }
            foreach (var linha in linhas)
            {
                resposta.Write((byte)0xD1);
                for (int i = 0; i < tipos.Length; i++)
                {
                    var valor = linha[i] == DBNull.Value ? null
                        : tipos[i] == typeof(long) ? BitConverter.GetBytes(Convert.ToInt64(linha[i]))
                        : tipos[i] == typeof(double) ? BitConverter.GetBytes(Convert.ToDouble(linha[i]))
                        : linha[i] as byte[] ?? Encoding.Unicode.GetBytes(linha[i].ToString());
                    if (tipos[i].IsPrimitive)
                        resposta.Write((byte)(valor?.Length ?? 0));
                    else
                        resposta.Write((ushort)(valor?.Length ?? 0xFFFF));
                    resposta.Write(valor ?? new byte[0]);
                }
            }
            Done(resposta, 0x11, 0xC1, linhas.Count);
        }

        private static void Nome(BinaryWriter saida, string nome)
        {
            saida.Write((byte)nome.Length);
            saida.Write(Encoding.Unicode.GetBytes(nome));
        }

        private static void Done(BinaryWriter saida, ushort status, ushort comando, long linhas)
        {
            saida.Write((byte)0xFD);
            saida.Write(status);
            saida.Write(comando);
            saida.Write(linhas);
        }
    }
}
