using System.Runtime.InteropServices;

[assembly: Guid("125c2298-2621-4489-9323-24fea6e722fd")]
