/*
 * Loads key/value settings from two XML files into a hashtable held by one shared PropHelper
 * instance and answers lookups from it. RefreshProperty chooses the configuration directory, has
 * ReadXMLFromFile read the user file and then the system file into one table, and swaps that table
 * in. GetProperty returns an empty string for an absent key or before any table has been loaded.
 * Keys are stored lowercased, so lookups must use lowercase names.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Collections;

namespace Selretor.Framework
{
	/// <summary>
	/// 属性操作助手类
	/// </summary>
	public class PropHelper
	{ 
		/// <summary>
		/// 配置错误标志
		/// </summary>
        public static bool ConfigErrFlag = true;
		/// <summary>
		/// 属性助手实例
		/// </summary>
		private static PropHelper Helper = new PropHelper();
		/// <summary>
		/// 属性值
		/// </summary>
		private Hashtable Prop;		
		/// <summary>
		/// 属性操作助手构造函数
		/// </summary>
		private PropHelper()
		{			
		}
		/// <summary>
		/// 获取属性助手
		/// </summary>
		public static PropHelper GetInstance()
		{
			return Helper;
		}
		/// <summary>
		/// 获取属性值
		/// </summary>
		public string GetProperty(string name)
		{
			try
			{
				// The lookup is case-sensitive against lowercased keys; a null table throws inside
				// the try and also yields an empty string.
				if(Prop.ContainsKey(name))
				{
					return(Prop[name]).ToString();
				}
				else
				{
					return string.Empty;
				}
			}
			catch
			{
				return string.Empty;
			}
		}
		/// <summary>
		/// 刷新加载属性值
		/// </summary>
		public bool RefreshProperty()
		{
			string ConfigDir=string.Empty;
			System.Collections.IDictionary AllEnvVariable=System.Environment.GetEnvironmentVariables();
			// An existing directory named by SELRETOR_BASE_DIR takes priority. Otherwise the
			// application base directory is used.
			if(AllEnvVariable.Contains("SELRETOR_BASE_DIR"))//环境优先
				ConfigDir=(string)AllEnvVariable["SELRETOR_BASE_DIR"];
			if(!Directory.Exists(ConfigDir))//没有找到环境变量
				ConfigDir=AppDomain.CurrentDomain.BaseDirectory;
			try
			{
				// Any exception while reading, such as a missing file or a duplicate key, returns
				// false and leaves the previous table in place.
				ReadXMLFromFile configfile=new ReadXMLFromFile(ConfigDir);
				Prop=configfile.GetConfigInfo();
			}
			catch
			{
				return false;
			} 
			return true;
		}
	}

	/// <summary>
	/// 从文件中读取字符串的类
	/// </summary>
	class ReadXMLFromFile
	{
		ConfigInfo ConInfo;
		/// <summary>
		/// 哈希表，用于存储从XML配置文件中读取的信息,传递给主程序实用.
		/// </summary>
		Hashtable ht;
		string ConfigDir;

		/// <summary>
		/// 从文件中读取字符串的类
		/// </summary>
		public ReadXMLFromFile(string configDir)
		{
			ConInfo = new ConfigInfo();
			ht = new Hashtable();
			ConfigDir = configDir;
		}

		/// <summary>
		/// 从XML文件中读取配置信息
		/// </summary>
		/// <returns>配置信息</returns>
		public Hashtable GetConfigInfo()
		{
			bool flag;
			// File names are appended to the directory with no separator added, so the directory
			// must end with one. The system file is read into the same table after the user file,
			// so a name present in both makes Hashtable.Add throw.
			flag=ReadXML(ConfigDir+ConInfo.UserConfigFileName);
			if(flag)
			{
				flag = ReadXML(ConfigDir+ConInfo.SystemConfigFileName,ConInfo.SystemSysNodeName);
				if(!flag)
				{
					ht = null;
				}
			}
			else
			{
				ht = null;
			}
			return ht;
		}

		/// <summary>
		/// 从XML文件中读取发送转换器或者接收转换器的参数值
		/// </summary>
		/// <param name="fileName">文件路径和名称</param>
		private bool ReadXML(string fileName)
		{
			FileStream fs=new FileStream(fileName,FileMode.Open);			
			XmlDocument xmlFile=new XmlDocument();
			// With no resolver, external entities and DTDs referenced by the file are not fetched.
			xmlFile.XmlResolver=null;
			try
			{
				xmlFile.Load(fs);
			}
			finally
			{
				fs.Close();
			}
			XmlElement root=xmlFile.DocumentElement;
			string msgtype="";
			// Every child is cast to XmlElement, so a comment or text node at this level throws.
			foreach(XmlElement child in root.ChildNodes)
			{
				if(child.HasChildNodes)
				{
					// An element with children adds its name attribute to a separator-led list and
					// stores each child under the child's element name plus its name attribute. A
					// leaf element is stored under its name attribute alone.
					msgtype = msgtype+ CommonFunc.CommaSplit + child.GetAttribute(ConInfo.NameAttriName);
					foreach(XmlElement subchild in child.ChildNodes)
					{
						string subname = subchild.Name + subchild.GetAttribute(ConInfo.NameAttriName);
						string subvalue = subchild.GetAttribute(ConInfo.ValueAttriName);
						ht.Add(subname.ToLower(),subvalue);
					}
				}
				else
				{
					ht.Add(child.GetAttribute(ConInfo.NameAttriName).ToLower(),child.GetAttribute(ConInfo.ValueAttriName));
				}
			}
			if(msgtype!="")
				msgtype = msgtype.Substring(1);
			ht.Add(ConInfo.MsgTypes,msgtype);
			return true;
		}
		
		/// <summary>
		/// 从XML文件中读取配置服务程序的参数值
		/// </summary>
		/// <param name="fileName">文件路径和名称</param>
		private bool ReadXML(string fileName,string nodeName)
		{
			FileStream fs=new FileStream(fileName,FileMode.Open);			
			XmlDocument xmlFile=new XmlDocument();
			xmlFile.XmlResolver=null;
			try
			{
				xmlFile.Load(fs);
			}
			finally
			{
				fs.Close();
			}
			XmlElement root=xmlFile.DocumentElement;
			if(nodeName!=""||nodeName!=null)
			{
				// GetElementsByTagName matches elements with that tag at any depth below the root,
				// not only direct children.
				XmlNodeList sysnode=root.GetElementsByTagName(nodeName);
			foreach(XmlElement child in sysnode)
				{
					ht.Add(child.GetAttribute(ConInfo.NameAttriName).ToLower(),child.GetAttribute(ConInfo.ValueAttriName));
				}
			}
			return true;
		}

	}
}
