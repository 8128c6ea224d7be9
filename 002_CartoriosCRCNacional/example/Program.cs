/*
 * ObterListaCartorios fills totalCartorios and ListCartorios, so it must run before either is
 * read. Only an exact, case-sensitive "MG" picks the MG client; no argument, "ES", "mg" or any
 * other value lists the national service instead.
 */
using CartoriosCRCNacional.WebServiceCRC;
using System;

namespace ListarCartorios
{
    /// <summary>
    /// mono ListarCartorios.exe MG|ES: lists the cartórios of the MG or of the national CRC service.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // Checking Length first keeps a run with no argument from throwing; that case falls
            // through to the national list.
            if (args.Length > 0 && args[0] == "MG")
            {
                WebCRCResponseWS_MG mg = new WebCRCResponseWS_MG();
                mg.ObterListaCartorios();
                Console.WriteLine("Total de cartórios: " + mg.totalCartorios);
                // getCartorioById takes a zero-based position, so the loop runs from 0 to Count -
                // 1.
                for (int i = 0; i < mg.ListCartorios.Count; i++)
                {
                    CartorioWS_MG c = mg.getCartorioById(i);
                    Console.WriteLine(string.Join(" | ", c.uf, c.cns, c.nome_fantasia, c.nome_responsavel, c.municipio, c.endereco, c.fone));
                }
            }
            else
            {
                WebCRCResponseWS_ES es = new WebCRCResponseWS_ES();
                es.ObterListaCartorios();
                Console.WriteLine("Total de cartórios: " + es.totalCartorios);
                for (int i = 0; i < es.ListCartorios.Count; i++)
                {
                    CartorioWS_ES c = es.getCartorioById(i);
                    Console.WriteLine(string.Join(" | ", c.uf, c.numero_cnj, c.codigo_seade, c.nome, c.oficial, c.endereco, c.telefone, c.municipio, c.comunicacoes, c.provimento13, c.crc, c.em_operacao));
                }
            }
        }
    }
}
