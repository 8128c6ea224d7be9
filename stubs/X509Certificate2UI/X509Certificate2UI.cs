// Stand-in for Windows' certificate dialog (System.Security's X509Certificate2UI), which Mono does
// not implement. Built only off Windows; being in the global namespace, it is found before the
// framework's class. It picks, as if the user had clicked it, the certificate whose thumbprint the
// environment variable CERTIFICADO_SELECIONADO holds; with none, it answers as a cancel (empty).
using System;
using System.Security.Cryptography.X509Certificates;

public static class X509Certificate2UI {
    public static X509Certificate2Collection SelectFromCollection(X509Certificate2Collection certificates, string title, string message, X509SelectionFlag selectionFlag) {
        string thumbprint = Environment.GetEnvironmentVariable("CERTIFICADO_SELECIONADO") ?? "";
        return certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
    }
}
