// Stand-in for Odin Inspector (Sirenix.OdinInspector): the inspector attributes the scripts use,
// as plain markers. The start calls a [Button] method through Engine.Call, as the inspector would.
namespace Sirenix.OdinInspector
{
    public class ButtonAttribute : System.Attribute { }
    public class FoldoutGroupAttribute : System.Attribute
    {
        public FoldoutGroupAttribute(string groupName) { }
    }
}
