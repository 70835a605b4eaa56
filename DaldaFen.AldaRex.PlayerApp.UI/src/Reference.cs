[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(WrapperName = "RemoteFileInfo", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
public class RemoteFileInfo
{

	[System.ServiceModel.MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
	public string FileName;

	[System.ServiceModel.MessageHeaderAttribute(Namespace = "http://tempuri.org/")]
	public long Length;

	[System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
	public System.IO.Stream FileByteStream;

	public RemoteFileInfo()
	{
	}

	public RemoteFileInfo(string FileName, long Length, System.IO.Stream FileByteStream)
	{
		this.FileName = FileName;
		this.Length = Length;
		this.FileByteStream = FileByteStream;
	}
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
[System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
public class UploadFileResponse
{
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class HyperTrackerServiceDataClient : System.ServiceModel.ClientBase<IHyperTrackerServiceData>, IHyperTrackerServiceData
{
	// The WCF client of .NET reads no endpoint configuration: the endpoint name is not looked up,
	// the binding comes from WCFProxyHelper.CreateBinding and the default address from
	// AppSettings.DataServiceUrl.
	public HyperTrackerServiceDataClient() : this("*")
	{
	}

	public HyperTrackerServiceDataClient(string endpointConfigurationName) : this(endpointConfigurationName, DaldaFen.AldaRex.PlayerApp.UI.AppSettings.Instance.DataServiceUrl)
	{
	}

	public HyperTrackerServiceDataClient(string endpointConfigurationName, string remoteAddress) : this(endpointConfigurationName, new System.ServiceModel.EndpointAddress(remoteAddress))
	{
	}

	public HyperTrackerServiceDataClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : base(DaldaFen.AldaRex.PlayerApp.UI.Helpers.WCFProxyHelper.CreateBinding(remoteAddress.Uri.ToString()), remoteAddress)
	{
	}

	public HyperTrackerServiceDataClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : base(binding, remoteAddress)
	{
	}
	
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
	UploadFileResponse IHyperTrackerServiceData.UploadFile(RemoteFileInfo request)
	{
		return base.Channel.UploadFile(request);
	}
	
	public void UploadFile(string FileName, long Length, System.IO.Stream FileByteStream)
	{
		RemoteFileInfo inValue = new RemoteFileInfo();
		inValue.FileName = FileName;
		inValue.Length = Length;
		inValue.FileByteStream = FileByteStream;
		((IHyperTrackerServiceData)(this)).UploadFile(inValue);
	}
	
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
	System.Threading.Tasks.Task<UploadFileResponse> IHyperTrackerServiceData.UploadFileAsync(RemoteFileInfo request)
	{
		return base.Channel.UploadFileAsync(request);
	}
	
	public System.Threading.Tasks.Task<UploadFileResponse> UploadFileAsync(string FileName, long Length, System.IO.Stream FileByteStream)
	{
		RemoteFileInfo inValue = new RemoteFileInfo();
		inValue.FileName = FileName;
		inValue.Length = Length;
		inValue.FileByteStream = FileByteStream;
		return ((IHyperTrackerServiceData)(this)).UploadFileAsync(inValue);
	}
}
