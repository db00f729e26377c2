using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace CyvaNor.Helper
{
    /// <summary>
    /// XmlSerializer shortcuts for the tables.
    /// </summary>
    public static class XmlHelpers
    {
        /// <summary>
        /// Reads an object of type T from xml text. On failure the error is logged, false is
        /// returned and result is left as it was.
        /// </summary>
        public static bool DeserializeObject<T>(string xml, ref T result)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                using (StringReader reader = new StringReader(xml))
                {
                    result = (T)serializer.Deserialize(reader);
                }
                return true;
            }
            catch (Exception e)
            {
                // XmlSerializer puts the cause in the inner exception.
                string message = e.Message;
                if (null != e.InnerException)
                    message += " " + e.InnerException.Message;

                Debug.LogError(message);
                return false;
            }
        }
    }
}
