/* Stand-in for Orbidres.dll: the text for the result codes of the WriteAMark.dll stand-in,
 * written as UTF-16 with its ending 0. */
#include <stdint.h>
#include <string.h>

static const char *texts[] = {
	0,
	"Unable to read the source file",
	"Unable to write the mark file",
	"Unsupported image format or size",
	"Invalid serial number",
	"Invalid print settings"
};

/* Returns false for an unknown code, or, with the length needed in bufferSize, for a text longer
 * than bufferSize characters. */
int32_t GetResultString(int32_t code, uint16_t *buffer, int32_t *bufferSize)
{
	if (code < 1 || code > 5)
		return 0;
	int32_t length = (int32_t)strlen(texts[code]);
	if (length > *bufferSize)
	{
		*bufferSize = length;
		return 0;
	}
	for (int32_t i = 0; i <= length; i++)
		buffer[i] = (unsigned char)texts[code][i];
	return 1;
}
