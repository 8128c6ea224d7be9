namespace CartoriosCRCNacional.CRCWS_MG {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:webrecivil.ws", ConfigurationName="CRCWS_MG.SoapServiceRecivilPortType")]
    public interface SoapServiceRecivilPortType {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:webrecivil.ws#listaCartorios", ReplyAction="*")]
        [System.ServiceModel.DataContractFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="r")]
        string listaCartoriosCRCNacional(string login, string senha);

        [System.ServiceModel.OperationContractAttribute(Action="urn:webrecivil.ws#ping", ReplyAction="*")]
        [System.ServiceModel.DataContractFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="r")]
        string ping();
    }
}
