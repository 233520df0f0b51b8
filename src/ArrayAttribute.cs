/*
 * Unity property attributes carrying an ArrayOption setting; the second also stores a System.Type
 * in enumName.
 */
using UnityEngine;

public class ArrayAttribute : PropertyAttribute
{
    public ArrayOption options;
    public ArrayAttribute(ArrayOption newOptions)
    {
        options = newOptions;
    }

}
public class EnumArrayAttribute : PropertyAttribute
{
    public ArrayOption options;
    public System.Type enumName;
    public EnumArrayAttribute(ArrayOption newOptions, System.Type newEnumName)
    {
        options = newOptions;
        enumName = newEnumName;
    }

}
