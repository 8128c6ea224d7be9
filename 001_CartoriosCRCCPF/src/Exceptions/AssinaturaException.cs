/*
 * Exception type for signing errors, carrying only the message passed in.
 */
using System;

namespace CartoriosCRC_CPF.Exceptions {
    public class AssinaturaException : Exception {
        public AssinaturaException(String mensagem)
            : base(mensagem) {

        }
    }
}
