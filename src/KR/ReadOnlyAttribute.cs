namespace KR
{
    /// <summary>
    /// Marks a serialized field the inspector shows but does not let anyone edit.
    /// </summary>
    public class ReadOnlyAttribute : System.Attribute
    {
    }
}
