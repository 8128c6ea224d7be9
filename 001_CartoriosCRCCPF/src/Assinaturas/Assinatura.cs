using System;

namespace CartoriosCRC_CPF.Assinaturas {
    /// <summary>
    /// Base of the file signatures: signs, verifies, reads the signers of and strips a signed file.
    /// </summary>
    public abstract class Assinatura {
        public abstract byte[] SignFile(string arquivo, bool fileRequest = false);

        public abstract bool VerifySign(byte[] data);

        public abstract ArquivoAssinado getArquivoAssinado(String filePath);

        public abstract byte[] RemoveSignFile(string filePath);
    }
}
