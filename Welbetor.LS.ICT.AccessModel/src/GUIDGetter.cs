/*
 * Returns the GuidAttribute value of an assembly, by default the assembly that contains
 * GUIDGetter.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Welbetor.LS.ICT.AccessModel
{
    //----------------------------------------------
    // 指定したアセンブリから、Assembly.GUID属性を取得
    //----------------------------------------------
    public class GUIDGetter
    {
        public static string GetGUIDFromThisAssembly()
        {
            return GetGUIDFromAssembly(Assembly.GetExecutingAssembly());
        }

        public static string GetGUIDFromAssembly(Assembly asm)
        {
            // An assembly with no GuidAttribute gives null here, and reading Value then throws
            // NullReferenceException.
            var guidAttr = (GuidAttribute)Attribute.GetCustomAttribute(asm, typeof(GuidAttribute));
            return guidAttr.Value;
        }
    }
}
