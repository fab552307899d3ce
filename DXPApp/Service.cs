using System;
using Eport.Common;
using System.IO;
using System.Xml.Serialization;

namespace DXPApp
{
    /// <summary>
    /// DXP service class.provide base function form dxp.
    /// </summary>
    public class Service
    {
        /// <summary>
        /// Only the value "1" turns on compression. Any other value is still sent to the server
        /// unchanged but leaves payloads uncompressed.
        /// </summary>
        private string compressType;
        private Helper helper;

        /// <summary>
        /// CompressType is read once here, so changing the setting later has no effect on an
        /// existing instance. A missing setting means "0".
        /// </summary>
        public Service()
        {
            helper = new Helper();
            if ( helper.getProperty("CompressType") == null  )
            {
                this.compressType = "0";
            }
            else
            {
                this.compressType = helper.getProperty("CompressType");
            }
            
        }


        /// <summary>
        /// Service for sending a file to the remote DXP Platform.
        /// </summary>
        /// <param name="req">Request message that contains file dxp-head data</param>
        /// <returns>Response message that generated from calling the remote service</returns>
        public DXPSendResponse sendData(DXPSendRequest req)
        {
            /// To serilize the Request message from format of ojbect to xml stream.
            XmlSerializer serializer = new XmlSerializer(typeof(DXPSendRequest));            
            MemoryStream tempStream = new MemoryStream();
            serializer.Serialize(tempStream,req);
            // After Serialize the position sits at the end of the stream. The buffer is therefore
            // sized from Length, and the stream is rewound before Read, which would otherwise copy
            // nothing.
            byte[] byteData = new byte[tempStream.Length];
            tempStream.Seek(0,SeekOrigin.Begin);
            tempStream.Read(byteData, 0, byteData.Length);
            tempStream.Close();
            // Compression is applied after serialization, and the same compressType string is
            // passed to the server with the payload. The server can only read the bytes correctly
            // if the two agree.
            if ( this.compressType.Equals("1") )
            {
                byteData = SharpZip.CompressA(byteData);
            }


            /// To call the remote DXP web service.
            byte[] recData = helper.service("send", this.compressType, byteData);
            // An empty reply is treated as the service being down. This check runs before
            // decompression, so an empty buffer never reaches DecompressA.
            if (recData.Length == 0)
            {
                throw new DXPException("The DXPService is unavailable");
            }

            // The reply is expected in the same compression as the request, so it is decompressed
            // under the same condition before parsing.
            if (this.compressType.Equals("1"))
            {
                recData = SharpZip.DecompressA(recData);
            }

            /// To deserilize the Response message from format of xml stream to ojbect.
            serializer = new XmlSerializer(typeof(DXPSendResponse));
            tempStream = new MemoryStream();
            tempStream.Write(recData, 0, recData.Length);
            // The stream must be rewound after Write, or Deserialize would start at the end, find
            // no XML and throw.
            tempStream.Seek(0, SeekOrigin.Begin);
            DXPSendResponse res = (DXPSendResponse)serializer.Deserialize(tempStream);
            tempStream.Close();
            return res;
        }

        /// <summary>
        /// Service for quering remote files.
        /// </summary>
        /// <param name="req">Request message that the service needed</param>
        /// <returns>Response message that generated from calling the remote service</returns>
        public DXPQueryResponse queryData(DXPQueryRequest req)
        {
            /// To serilize the Request message from format of ojbect to xml stream.
            XmlSerializer serializer = new XmlSerializer(typeof(DXPQueryRequest));
            // Query requests and replies are never compressed, whatever CompressType says, because
            // "0" is always passed to the service.
            MemoryStream tempStream = new MemoryStream();
            serializer.Serialize(tempStream, req);
            byte[] byteData = new byte[tempStream.Length];
            tempStream.Seek(0, SeekOrigin.Begin);
            tempStream.Read(byteData, 0, byteData.Length);
            tempStream.Close();

            /// To call the remote DXP web service.
            byte[] recData = helper.service("query", "0", byteData);
            if (recData.Length == 0)
            {
                throw new DXPException("The DXPService is unavailable");
            }

            /// To deserilize the Response message from format of xml stream to ojbect.
            serializer = new XmlSerializer(typeof(DXPQueryResponse));
            tempStream = new MemoryStream();
            tempStream.Write(recData, 0, recData.Length);
            tempStream.Seek(0, SeekOrigin.Begin);
            DXPQueryResponse res = (DXPQueryResponse)serializer.Deserialize(tempStream);
            tempStream.Close();

            return res;
        }


        /// <summary>
        /// The service for fetching remote files.
        /// </summary>
        /// <param name="req">Request message that the service needed</param>
        /// <returns>Response message that returned from the remote DXP service</returns>
        public DXPFetchResponse fetchData(DXPFetchRequest req)
        {
            /// To serilize the Request message from format of ojbect to xml stream.
            XmlSerializer serializer = new XmlSerializer(typeof(DXPFetchRequest));
            MemoryStream tempStream = new MemoryStream();
            serializer.Serialize(tempStream, req);
            byte[] byteData = new byte[tempStream.Length];
            tempStream.Seek(0, SeekOrigin.Begin);
            tempStream.Read(byteData, 0, byteData.Length);
            tempStream.Close();
            // Fetch follows the same compression rule as send, in both directions.
            if (this.compressType.Equals("1"))
            {
                byteData = SharpZip.CompressA(byteData);
            }

            /// To call the remote DXP web service.
            byte[] recData = helper.service("fetch", this.compressType, byteData);
            if (recData.Length == 0)
            {
                throw new DXPException("The DXPService is unavailable");
            }

            if (this.compressType.Equals("1"))
            {
                recData = SharpZip.DecompressA(recData);
            }

            /// To deserilize the Response message from format of xml stream to ojbect.
            serializer = new XmlSerializer(typeof(DXPFetchResponse));
            tempStream = new MemoryStream();
            tempStream.Write(recData, 0, recData.Length);
            tempStream.Seek(0, SeekOrigin.Begin);
            DXPFetchResponse res = (DXPFetchResponse)serializer.Deserialize(tempStream);
            tempStream.Close();
            return res;
        }

        /// <summary>
        /// Service for confirmed  file.
        /// </summary>
        /// <param name="req">Request message that contains confirmed result</param>
        /// <returns>Response error code that calling the remote service</returns>
        public string confirmData(DXPConfirmRequest req)
        {
            /// To serilize the Request message from format of ojbect to xml stream.
            XmlSerializer serializer = new XmlSerializer(typeof(DXPConfirmRequest));
            // Like query, confirm always passes "0" and never compresses in either direction.
            MemoryStream tempStream = new MemoryStream();
            serializer.Serialize(tempStream, req);
            byte[] byteData = new byte[tempStream.Length];
            tempStream.Seek(0, SeekOrigin.Begin);
            tempStream.Read(byteData, 0, byteData.Length);
            tempStream.Close();

            /// To call the remote DXP web service.
            byte[] recData = helper.service("confirm", "0", byteData);
            if (recData.Length == 0)
            {
                throw new DXPException("The DXPService is unavailable");
            }

            /// To deserilize the Response message from format of xml stream to ojbect.
            serializer = new XmlSerializer(typeof(DXPConfirmResponse));
            tempStream = new MemoryStream();
            tempStream.Write(recData, 0, recData.Length);
            tempStream.Seek(0, SeekOrigin.Begin);
            DXPConfirmResponse res = (DXPConfirmResponse)serializer.Deserialize(tempStream);
            tempStream.Close();

            // Only the error code is returned. It is null when the reply has no err_no element.
            return res.err_no;
        }

        
        /// <summary>
        /// Service for service register & service logout.
        /// </summary>
        /// <param name="appId">AppId</param>
        /// <param name="port">The service port to regitster by the app</param>
        /// <param name="isRegister">true - register; false - logout</param>
        public string registerSELRETOR(string appId, string port, bool isRegister)
        {
            // Registration goes straight to the helper with no XML wrapping or compression, and
            // its result is returned unchanged.
            return helper.registerSELRETOR(appId, port, isRegister);
        }
    }
}
