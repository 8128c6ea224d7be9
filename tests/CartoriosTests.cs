/*
 * Checks that both CRC clients parse the cartório lists returned by the loopback SOAP service in
 * CRCWebService.Servidor. The fixture writes two cartórios per state into a new temp directory and
 * starts a single listener at the CRCWS_MG address. That listener answers both operations by the
 * name of the SOAP body element, so the ES client reaches it only if CRCWS_ES points under the
 * same prefix. In each list the first cartório has few fields and the second has all of them.
 */
using CartoriosCRCNacional.WebServiceCRC;
using CRCWebService;
using System;
using System.Configuration;
using System.IO;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Starts the CRC services' stand-in where App.config points CRCWS_MG and CRCWS_ES, with two cartórios each.
    /// </summary>
    public class ServicoCRCFixture
    {
        public ServicoCRCFixture()
        {
            // A random directory name keeps separate runs from sharing or overwriting each other's
            // data files.
            string dados = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dados);
            File.WriteAllText(Path.Combine(dados, "MG.xml"), "<cartorios>"
                + "<c><uf>MG</uf><cns>1</cns><nome_fantasia>Primeiro</nome_fantasia></c>"
                + "<c><uf>MG</uf><cns>2</cns><nome_fantasia>Cartório Segundo</nome_fantasia><nome_responsavel>Ana</nome_responsavel>"
                + "<municipio>Ouro Preto</municipio><endereco>Rua A, 1</endereco><fone>3100</fone></c></cartorios>");
            File.WriteAllText(Path.Combine(dados, "ES.xml"), "<cartorios>"
                + "<c><uf>ES</uf><numero_cnj>1</numero_cnj><nome>Primeiro</nome></c>"
                + "<c><uf>ES</uf><numero_cnj>2</numero_cnj><codigo_seade>22</codigo_seade><nome>Cartório Segundo</nome><oficial>Bia</oficial>"
                + "<endereco>Rua B, 2</endereco><telefone>2700</telefone><municipio>Vitória</municipio><comunicacoes>S</comunicacoes>"
                + "<provimento13>N</provimento13><crc>S</crc><em_operacao>S</em_operacao></c></cartorios>");
            // HttpListener requires the configured prefix to end in "/".
            Servidor.Iniciar(ConfigurationManager.AppSettings["CRCWS_MG"], dados);
        }
    }

    public class CartoriosTests : IClassFixture<ServicoCRCFixture>
    {
        [Fact]
        public void ObterListaCartorios_MG()
        {
            WebCRCResponseWS_MG mg = new WebCRCResponseWS_MG();
            mg.ObterListaCartorios();
            // The service reports qtd_registros as the number of children of <cartorios>, here 2.
            Assert.Equal(2, mg.totalCartorios);
            // Index 1 is the second <c>, the one with every field filled.
            CartorioWS_MG c = mg.getCartorioById(1);
            Assert.Equal(new[] { "MG", "2", "Cartório Segundo", "Ana", "Ouro Preto", "Rua A, 1", "3100" },
                new[] { c.uf, c.cns, c.nome_fantasia, c.nome_responsavel, c.municipio, c.endereco, c.fone });
        }

        [Fact]
        public void ObterListaCartorios_ES()
        {
            WebCRCResponseWS_ES es = new WebCRCResponseWS_ES();
            es.ObterListaCartorios();
            Assert.Equal(2, es.totalCartorios);
            CartorioWS_ES c = es.getCartorioById(1);
            Assert.Equal(new[] { "ES", "2", "22", "Cartório Segundo", "Bia", "Rua B, 2", "2700", "Vitória", "S", "N", "S", "S" },
                new[] { c.uf, c.numero_cnj, c.codigo_seade, c.nome, c.oficial, c.endereco, c.telefone, c.municipio, c.comunicacoes, c.provimento13, c.crc, c.em_operacao });
        }
    }
}
