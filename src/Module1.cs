/*
 * Wraps a native entity resolver from the XPE library: P/Invoke declarations cover allocation,
 * entity and URI resolution, and UTF-8/UTF-16 conversion. GetEntityResolver lazily allocates one
 * zeroed 32-byte native block, caches it in zm and returns that pointer on later calls.
 * Utf8ToString turns a native UTF-8 string into a managed string and frees the intermediate native
 * copy.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using XPEManaged;

internal partial class Module1
{
	/// <summary>
	/// Null until GetEntityResolver first allocates it successfully; afterwards every call returns
	/// this same pointer.
	/// </summary>
	internal unsafe static FMXPEEntityResolverC* zm;

	/// <summary>
	/// Zero-fills the block in place and returns the same pointer, so the caller can assign it in
	/// one step.
	/// </summary>
	internal unsafe static FMXPEEntityResolverC* auo(FMXPEEntityResolverC* resolver)
	{
		*resolver = default;
		return resolver;
	}

	[MethodImpl(MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("XPE")]
	internal unsafe static extern void delete(void* ptr, ulong size);

	[MethodImpl(MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("XPE")]
	internal unsafe static extern void* @new(ulong size);

	[MethodImpl(MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("XPE")]
	internal unsafe static extern int F_Free(void* ptr);

	[MethodImpl(MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("XPE")]
	internal unsafe static extern byte* ResolveEntity(FMXPEEntityResolverC* resolver, byte* publicId, byte* systemId, byte* baseUri);

	[MethodImpl(MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("XPE")]
	internal unsafe static extern byte* ResolveUri(FMXPEEntityResolverC* resolver, byte* uri);

	[MethodImpl(MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("XPE")]
	internal unsafe static extern char* UTF8ToUTF16(byte* utf8String);

	[MethodImpl(MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("XPE")]
	internal unsafe static extern byte* UTF16toUTF8(char* utf16String);

	[MethodImpl(MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("XPE")]
	internal unsafe static extern void ReleaseEntityResolver(FMXPEEntityResolverC* resolver);

	internal unsafe static string Utf8ToString(byte* utf8String)
	{
		char* ptr = UTF8ToUTF16(utf8String);
		char* pointer = ptr;
		// The managed string is built here, reading up to the terminating null, because the native
		// buffer is freed on the next line.
		string result = new string(pointer);
		F_Free(ptr);
		return result;
	}

	internal unsafe static FMXPEEntityResolverC* GetEntityResolver()
	{
		ref FMXPEEntityResolverC* ptr = ref zm;
		if ((nint)zm == (nint)0)
		{
			FMXPEEntityResolverC* ptr2 = (FMXPEEntityResolverC*)Module1.@new(32uL);
			bool flag = false;
			try
			{
				// If @new returned null, zm stays null and the method returns null, so the next
				// call tries to allocate again.
				if ((nint)ptr2 != (nint)0)
				{
					ptr = auo(ptr2);
					flag = true;
				}
				else
				{
					ptr = null;
					flag = true;
				}
			}
			finally
			{
				// The flag stays false only if auo throws; the block is then released with the
				// same 32-byte size it was allocated with.
				if (!flag)
				{
					delete(ptr2, 32uL);
				}
			}
		}
		return ptr;
	}

	internal static XPEManagedLayer GetManagedLayer()
	{
		return XPEManagedLayer.GetInstance();
	}
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct FMXPEEntityResolverC
{
}
