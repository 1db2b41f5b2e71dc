using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Alnotor.WarehouseConnect
{
    public static class Serializer
    {
        /// <summary>
        /// Reads the file into the Alnotor.Warehouse type named by its root element;
        /// an unknown root throws.
        /// </summary>
        public static object DeserializeFile(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            string typeName = "Alnotor.Warehouse." + doc.DocumentElement.LocalName;
            Type type = typeof(Alnotor.Warehouse.Environment).Assembly.GetType(typeName, true);
            using (XmlReader reader = new XmlNodeReader(doc))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }
    }
}
