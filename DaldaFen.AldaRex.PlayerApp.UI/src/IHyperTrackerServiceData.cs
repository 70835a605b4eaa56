[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="IHyperTrackerServiceData")]
public interface IHyperTrackerServiceData {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHyperTrackerServiceData/UploadFile", ReplyAction="http://tempuri.org/IHyperTrackerServiceData/UploadFileResponse")]
    UploadFileResponse UploadFile(RemoteFileInfo request);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IHyperTrackerServiceData/UploadFile", ReplyAction="http://tempuri.org/IHyperTrackerServiceData/UploadFileResponse")]
    System.Threading.Tasks.Task<UploadFileResponse> UploadFileAsync(RemoteFileInfo request);
}
