namespace CartoriosCRCNacional.CRCWS_ES {


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://DefaultNamespace", ConfigurationName="CRCWS_ES.listarCartoriosComunicacoes")]
    public interface listarCartoriosComunicacoes  {
        
        [System.ServiceModel.OperationContractAttribute()]
        void listarCartoriosComunicacoes();
    }
}
