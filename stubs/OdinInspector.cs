// Stand-in for Odin Inspector (not that product): the base class and attribute that let the
// scripts keep interface-typed fields as serialized fields.
namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : UnityEngine.MonoBehaviour
    {
    }
}

namespace Sirenix.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
    public sealed class OdinSerializeAttribute : System.Attribute
    {
    }
}
