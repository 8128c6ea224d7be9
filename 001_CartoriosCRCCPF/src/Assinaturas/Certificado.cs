/*
 * Splits an X.500 subject string into its name parts and keeps the common ones as properties. It
 * also carries fields that AssinaturaCMS fills afterwards from the signing certificate: Email,
 * CPF, X509 and DataAssinatura.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace CartoriosCRC_CPF.Assinaturas {
    public class Certificado {
        #region "Propriedades públicas do objeto"
        public String CommonName { get; private set; }
        public String OrganizationalUnit1 { get; private set; }
        public String OrganizationalUnit2 { get; private set; }
        public String OrganizationalUnit3 { get; private set; }
        public String OrganizationalUnit4 { get; private set; }
        public String OrganizationName { get; private set; }
        public String CountryName { get; private set; }
        public String Email { get; set; }
        public String CPF { get; set; }
        public X509Certificate2 X509 { get; set; }
        public String DataAssinatura { get; set; }

        #endregion

        /// <summary>
        /// Each comma-separated entry is split at '='. OU entries get the keys OU1, OU2 and so on
        /// in order of appearance, so "CN=A, OU=X, OU=Y" gives OrganizationalUnit1 X and
        /// OrganizationalUnit2 Y. A repeated non-OU key makes Dictionary.Add throw, and a fifth OU
        /// is parsed but not exposed.
        /// </summary>
        public Certificado(String subject) {
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            var entries = subject.Split(',');
            int count = 1;
            String key = "";
            foreach (var entry in entries) {
                if (entry.Split('=')[0].Trim().Equals("OU")) {
                    key = entry.Split('=')[0].Trim() + count.ToString();
                    count++;
                } else {
                    key = entry.Split('=')[0].Trim();
                }
                // Rejoins the pieces after the first '=' so that a value containing '=' stays
                // whole.
                parameters.Add(key, string.Join("=", (entry.Split('=').Skip(1)).ToArray()).Trim());
            }

            // Absent parts become empty strings rather than null.
            CommonName = parameters.ContainsKey("CN") ? parameters["CN"] : "";
            OrganizationalUnit1 = parameters.ContainsKey("OU1") ? parameters["OU1"] : "";
            OrganizationalUnit2 = parameters.ContainsKey("OU2") ? parameters["OU2"] : "";
            OrganizationalUnit3 = parameters.ContainsKey("OU3") ? parameters["OU3"] : "";
            OrganizationalUnit4 = parameters.ContainsKey("OU4") ? parameters["OU4"] : "";
            OrganizationName = parameters.ContainsKey("O") ? parameters["O"] : "";
            CountryName = parameters.ContainsKey("C") ? parameters["C"] : "";
        }
    }
}
