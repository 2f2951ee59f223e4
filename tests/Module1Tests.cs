/*
 * xUnit tests checking Module1's UTF-8 pointer conversion, and that its resolver and managed-layer
 * getters return the same object each call.
 */
using Xunit;

public class Module1Tests
{
	[Fact]
	public unsafe void Utf8ToStringConvertsThroughTheHost()
	{
		string text = "Aé€😀";
		// The text mixes one- to four-byte UTF-8 characters; the appended terminator ends the
		// length-less pointer.
		byte[] utf8 = System.Text.Encoding.UTF8.GetBytes(text + "\0");
		fixed (byte* ptr = utf8)
		{
			Assert.Equal(text, Module1.Utf8ToString(ptr));
		}
	}

	[Fact]
	public unsafe void GetEntityResolverBuildsOnceAndCaches()
	{
		FMXPEEntityResolverC* resolver = Module1.GetEntityResolver();
		Assert.True(resolver != null);
		Assert.True(resolver == Module1.GetEntityResolver());
	}

	[Fact]
	public void GetManagedLayerGivesTheOneInstance()
	{
		Assert.NotNull(Module1.GetManagedLayer());
		Assert.Same(Module1.GetManagedLayer(), Module1.GetManagedLayer());
	}
}
