using System.Xml.Serialization;

namespace PASESA
{
}
