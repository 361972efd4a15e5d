/*
 * Looks up a named query text in XML files embedded in this assembly. Every call lists the
 * manifest resources and keeps those whose names contain SQLConfig. It parses them in turn and
 * returns the inner text of the first /SQLConfig/add element whose key attribute matches, or null.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.Reflection;
using System.IO;
namespace XManager.Logic
{
   public class SQLConfigReader
    {
        #region sql配置文件读取

        

        /// <summary>
        /// 根据键读取内嵌配置中的查询语句
        /// </summary>
        public static string ReadSQL(string key)
        {

         
            string[] resName = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceNames();
            IList<string> resourceNames = new List<string>();

            // Resources are searched in the order the runtime lists them, so a key defined in two
            // resources resolves to whichever comes first.
            for (int i = 0; i < resName.Length; i++)
            {
                if (resName[i].Contains("SQLConfig."))
                {
                    resourceNames.Add(resName[i]);
                }
            }
            foreach (string rName in resourceNames)
            {
                string nodeMatch = string.Format("/SQLConfig/add[@key='{0}']", key);
                StreamReader reader = new StreamReader(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(rName));
                var document = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities.
                document.XmlResolver = null;
                document.LoadXml(reader.ReadToEnd());
                reader.Close();
                var mapNode = document.SelectSingleNode(nodeMatch) as System.Xml.XmlElement;
                if (mapNode != null)
                {
                 
                    return mapNode.InnerText;

                }


            }
             // Null means no embedded resource defines the key, including when no resource name
             // matched at all.
             return null;

        }

        #endregion


    }

}
