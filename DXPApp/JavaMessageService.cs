using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;


/// <remarks/>
[XmlRoot(Namespace="java:com.eport.dxp.common", IsNullable=false), XmlType(Namespace="java:com.eport.dxp.common")]
public class DXPSendRequest
{
	/// <summary>
	/// XmlSerializer writes public fields in declaration order, so reordering or renaming fields
	/// here changes the payload that sendData sends.
	/// </summary>
	public DXP_DATAHEAD dxp_datahead;
    public String dxp_data;
}

/// <remarks/>
[XmlType(Namespace="java:com.eport.dxp.common")]
public class DXP_DATAHEAD
{
 
    /// <summary>
    /// Every head field is a string, so values such as sign_size travel as text and are not checked
    /// here.
    /// </summary>
    public String message_type;
    public String file_name;
    public String sender_id;
    /// <summary>
    /// Each receiver is written as its own receiver_id element directly under the head, with no
    /// wrapping array element, so several receivers give several sibling elements.
    /// </summary>
    [XmlElement("receiver_id")]
    public String[] receiver_id;
    public String service_id;
    public String sign_type;
    public String sign_size;
    public String hash_sign;
}

/// <remarks/>
[XmlType(Namespace="java:com.eport.dxp.common"), XmlRoot(Namespace="java:com.eport.dxp.common", IsNullable=false)]
public class DXPSendResponse 
{

    public String err_no;

    /// <summary>
    /// Feedback entries arrive as repeated feedback elements with no wrapping element.
    /// </summary>
    [XmlElement("feedback")]
    public DXP_FeedBack[] feedback;
}

/// <remarks/>
[XmlType(Namespace = "java:com.eport.dxp.common")]
public class DXP_FeedBack
{

    public String feedback_type;
    public String receiver_id;
    public String file_name;

}


/// <remarks/>
[XmlType(Namespace="java:com.eport.dxp.common"), XmlRoot(Namespace="java:com.eport.dxp.common", IsNullable=false)]
public class DXPQueryRequest 
{
	public String dxp_appid;
}

/// <remarks/>
[XmlType(Namespace="java:com.eport.dxp.common"), XmlRoot(Namespace="java:com.eport.dxp.common", IsNullable=false)]
public class DXPQueryResponse 
{

    public String err_no;

    /// <summary>
    /// File names arrive as repeated file_name elements with no wrapping element.
    /// </summary>
    [XmlElement("file_name")]
    public String[] file_name;
    public String random;
}


/// <remarks/>
[XmlType(Namespace="java:com.eport.dxp.common"), XmlRoot(Namespace="java:com.eport.dxp.common", IsNullable=false)]
public class DXPFetchRequest 
{

    public String dxp_appid;

    /// <summary>
    /// Each requested file is written as its own file_name element.
    /// </summary>
    [XmlElement("file_name")]
    public String[] file_name;
    public String random;
    public String sign_type;
    public String sign_size;
    public String hash_sign;
}

/// <remarks/>
[XmlType(Namespace="java:com.eport.dxp.common"), XmlRoot(Namespace="java:com.eport.dxp.common", IsNullable=false)]
public class DXPFetchResponse 
{

    public String err_no;
    public String dxp_id;
    public String dxp_sign;

    /// <summary>
    /// Each fetched file arrives as a repeated dxp_fetch element carrying the same head and data
    /// pair that a send request uses.
    /// </summary>
    [XmlElement("dxp_fetch")]
    public DXP_FetchInfo[] dxp_fetch;
}

/// <remarks/>
[XmlType(Namespace="java:com.eport.dxp.common")]
public class DXP_FetchInfo 
{

    public DXP_DATAHEAD dxp_datahead;
    public String dxp_data;
}

/// <remarks/>
[XmlType(Namespace="java:com.eport.dxp.common"), XmlRoot(Namespace="java:com.eport.dxp.common", IsNullable=false)]
public class DXPConfirmRequest 
{

    public String dxp_appid;

    /// <summary>
    /// Each confirmed file is written as its own file_name element.
    /// </summary>
    [XmlElement("file_name")]
    public String[] file_name;
    public String random;
    public String rec_flag;
    public String sign_type;
    public String sign_size;
    public String hash_sign;
}

/// <remarks/>
[XmlType(Namespace="java:com.eport.dxp.common"), XmlRoot(Namespace="java:com.eport.dxp.common", IsNullable=false)]
public class DXPConfirmResponse 
{

    public String err_no;
}


/// <remarks/>
[XmlType(Namespace="java:com.eport.dxp.common"), XmlRoot(Namespace="java:com.eport.dxp.common", IsNullable=false)]
public class DXPError 
{

	public String err_no;
	public String err_mess;
}

namespace DXPApp
{
    /// <summary>
    /// General DXP exception class.
    /// </summary>
    public class DXPException : System.Exception
    {
        /// <summary>
        /// The constructor of <see cref="DXPException"/>. 
        /// </summary>
        public DXPException() : base() 
        {
        }

        /// <summary>
        /// The overloaded constructor of <see cref="DXPException"/>. 
        /// </summary>
        /// <param name="msg">The exception message.</param>
        public DXPException(string msg) : base(msg)
        {
        }
    }
}

/// <remarks/>
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Web.Services.WebServiceBindingAttribute(Name="DXPServiceSoapBinding", Namespace="http://203.0.113.10:8090/dxp/services/DXPService")]
public class DXPServiceService : System.Web.Services.Protocols.SoapHttpClientProtocol 
{
    /// <summary>
    /// Url is set only here, so each instance talks only to the endpoint it was built with.
    /// </summary>
    public DXPServiceService(string url)
    {
        /// Specifies the URL for the XML Web service as a whole, not a specific XML Web service method. It defaults to the URL specified by WebServiceAttribute, if the attribute is applied to the derived Web service. 
        this.Url = url;
    }

    /// <remarks/>
    /// Implement the service method.  
    /// The method name and paramters must be identified with the 
    /// remote service api exactly.
    /// Name of the server side api MUST be "service".
    [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://service.dxp.example", ResponseNamespace="http://203.0.113.10:8090/dxp/services/DXPService")]
    [return: System.Xml.Serialization.SoapElementAttribute("serviceReturn", DataType="base64Binary")]
    public byte[] service(string serviceType, string compressType, [System.Xml.Serialization.SoapElementAttribute(DataType="base64Binary")] byte[] b)
    {
        /// set the Timeout 
        this.Timeout = 300000;
        // Timeout is in milliseconds, so 300000 is five minutes. It stays set on this instance for
        // every later call, including the asynchronous ones. Arguments are matched by position to
        // this method's parameters, so their order must stay serviceType, compressType, b.
        object[] results = this.Invoke("service", new object[] {
                    serviceType,
                    compressType,
                    b});
        // results[0] holds the serviceReturn value, already turned from base64 text back into
        // bytes.
        return ((byte[])(results[0]));
    }

    /// <remarks/>
    /// The operation name must be "service"
    public System.IAsyncResult Beginservice(string serviceType, string compressType, byte[] b, System.AsyncCallback callback, object asyncState)
    {
        // This does not set Timeout, so an asynchronous call uses whatever value this instance
        // currently holds.
        return this.BeginInvoke("service", new object[] {
                    serviceType,
                    compressType,
                    b}, callback, asyncState);
    }

    /// <remarks/>
    public byte[] Endservice(System.IAsyncResult asyncResult)
    {
        // EndInvoke waits for the call if it has not finished and rethrows any SOAP fault or
        // transport error raised during it.
        object[] results = this.EndInvoke(asyncResult);
        return ((byte[])(results[0]));
    }

    /// <remarks/>
    /// Implement the register service method.  
    /// The method name and paramters must be identified with the 
    /// remote service api exactly.
    /// Name of the server side api MUST be "registerSELRETOR".
    [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace = "http://service.dxp.example", ResponseNamespace = "http://203.0.113.10:8090/dxp/services/DXPService")]
    [return: System.Xml.Serialization.SoapElementAttribute("registerSELRETORReturn", DataType = "base64Binary")]
    public byte[] registerSELRETOR(string appId, string port, bool isRegister)
    {
        // isRegister is sent as a SOAP boolean, while port travels as a string.
        object[] results = this.Invoke("registerSELRETOR", new object[] {
                    appId,
                    port,
                    isRegister});
        return ((byte[])(results[0]));
    }

    /// <remarks/>
    /// The operation name must be "registerSELRETOR"
    public System.IAsyncResult BeginregisterSELRETOR(string appId, string port, bool isRegister, System.AsyncCallback callback, object asyncState)
    {
        return this.BeginInvoke("registerSELRETOR", new object[] {
                    appId,
                    port,
                    isRegister}, callback, asyncState);
    }

    /// <remarks/>
    public byte[] EndregisterSELRETOR(System.IAsyncResult asyncResult)
    {
        object[] results = this.EndInvoke(asyncResult);
        return ((byte[])(results[0]));
    }
}
