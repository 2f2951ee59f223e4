/* Stand-in for the host program's native side: only the functions that Module1 calls. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

void *new(uint64_t size)
{
	return malloc(size);
}

void delete(void *ptr, uint64_t size)
{
	free(ptr);
}

int F_Free(void *ptr)
{
	free(ptr);
	return 0;
}

uint16_t *UTF8ToUTF16(const unsigned char *s)
{
	uint16_t *out = malloc((strlen((const char *)s) + 1) * sizeof(uint16_t)), *o = out;
	while (*s)
	{
		uint32_t c = *s++;
		int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
		c &= 0x7F >> more;
		while (more-- && *s)
			c = (c << 6) | (*s++ & 0x3F);
		if (c > 0xFFFF)
		{
			c -= 0x10000;
			*o++ = 0xD800 | (c >> 10);
			c = 0xDC00 | (c & 0x3FF);
		}
		*o++ = c;
	}
	*o = 0;
	return out;
}
