/*
 * Reads the GuidAttribute value of an assembly, which server and accessor both use as the IPC
 * channel name. For an assembly without the attribute, reading Value throws
 * NullReferenceException.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    public class GUIDGetter
    {
        public static string GetGUIDFromThisAssembly()
        {
            return GetGUIDFromAssembly(Assembly.GetExecutingAssembly());
        }

        public static string GetGUIDFromAssembly(Assembly asm)
        {
            var att = (GuidAttribute)Attribute.GetCustomAttribute(asm, typeof(GuidAttribute));
            return att.Value;
        }
    }
}
