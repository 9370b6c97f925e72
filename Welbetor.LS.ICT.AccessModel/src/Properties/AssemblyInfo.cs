using System.Runtime.InteropServices;

[assembly: Guid("aed26b6b-8523-4843-af2c-212175a60d48")]
