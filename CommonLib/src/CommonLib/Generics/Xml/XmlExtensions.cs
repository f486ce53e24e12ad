using System.Xml.Linq;

namespace CommonLib.Generics.Xml
{
    public static class XmlExtensions
    {
        /// <summary>
        /// Wert des Attributs, oder der Standardwert, wenn es fehlt.
        /// </summary>
        public static string GetValueOrDefault(this XAttribute attribute, string defaultValue)
        {
            return attribute == null ? defaultValue : attribute.Value;
        }

        /// <summary>
        /// Wert des Elements, oder der Standardwert, wenn es fehlt.
        /// </summary>
        public static string GetValueOrDefault(this XElement element, string defaultValue)
        {
            return element == null ? defaultValue : element.Value;
        }
    }
}
