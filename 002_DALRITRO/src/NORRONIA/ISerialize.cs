using System.Xml;

namespace NORRONIA
{
    /// <summary>
    /// Kept in xml: reads from and writes into its own element.
    /// </summary>
    public interface ISerialize
    {
        void Load(XmlElement current);
        void Save(XmlElement current);
    }
}
