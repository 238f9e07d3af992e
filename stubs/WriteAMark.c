/* Stand-in for WriteAMark.dll, the native mark writer (a renderer, not rebuilt here). A mark is a
 * 24-bit BMP of imageWidth x imageHeight pixels showing the serial's 64 bits as an 8x8 grid, row
 * by row from the most significant bit: black for a set bit, white otherwise. Result codes:
 * 1 source file unreadable, 2 output unwritable, 3 format other than "bmp" or a side below 8,
 * 4 serial not a whole decimal number, 5 invalid print settings. */
#define _GNU_SOURCE
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* UTF-16 text up to its first 0, as a new UTF-8 string. */
static char *utf8(const uint16_t *text)
{
	size_t n = 0;
	while (text[n])
		n++;
	char *out = malloc(3 * n + 1), *p = out;
	for (size_t i = 0; i < n; i++)
	{
		uint32_t c = text[i];
		if (c >= 0xD800 && c < 0xDC00 && text[i + 1] >= 0xDC00 && text[i + 1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (text[++i] - 0xDC00);
		int extra = c < 0x80 ? 0 : c < 0x800 ? 1 : c < 0x10000 ? 2 : 3;
		*p++ = (char)(extra == 0 ? c : (0xFF00 >> (extra + 1)) | (c >> (6 * extra)));
		while (extra-- > 0)
			*p++ = (char)(0x80 | ((c >> (6 * extra)) & 0x3F));
	}
	*p = 0;
	return out;
}

static int serial_value(const char *text, uint64_t *value)
{
	char *end;
	if (*text < '0' || *text > '9')
		return 0;
	errno = 0;
	*value = strtoull(text, &end, 10);
	return *end == 0 && errno == 0;
}

static void put32(uint8_t *p, uint32_t value)
{
	for (int i = 0; i < 4; i++)
		p[i] = (uint8_t)(value >> (8 * i));
}

/* Draws the mark of a serial into a new BMP of *size bytes; returns 0 or a result code. */
static int32_t draw(const char *serial, const uint16_t *imageFormat, int32_t height, int32_t width, uint8_t **image, int32_t *size)
{
	uint64_t bits;
	char *format = utf8(imageFormat);
	int bmp = strcasecmp(format, "bmp") == 0;
	free(format);
	if (!bmp || height < 8 || width < 8)
		return 3;
	if (!serial_value(serial, &bits))
		return 4;
	int32_t stride = (width * 3 + 3) & ~3;
	*size = 54 + stride * height;
	uint8_t *p = *image = calloc(*size, 1);
	uint32_t header[] = { *size, 0, 54, 40, width, height, 1 | 24 << 16, 0, stride * height, 2835, 2835, 0, 0 };
	p[0] = 'B';
	p[1] = 'M';
	for (int i = 0; i < 13; i++)
		put32(p + 2 + 4 * i, header[i]);
	for (int32_t y = 0; y < height; y++)
		for (int32_t x = 0; x < width; x++)
		{
			int cell = (y * 8 / height) * 8 + x * 8 / width;
			uint8_t colour = (bits >> (63 - cell)) & 1 ? 0 : 255;
			memset(p + 54 + (height - 1 - y) * stride + x * 3, colour, 3);
		}
	return 0;
}

static int32_t save(const char *serial, const uint16_t *imageFormat, int32_t height, int32_t width, const char *path)
{
	uint8_t *image;
	int32_t size;
	int32_t rc = draw(serial, imageFormat, height, width, &image, &size);
	if (rc != 0)
		return rc;
	FILE *f = fopen(path, "wb");
	if (!f || fwrite(image, 1, size, f) != (size_t)size)
		rc = 2;
	if (f && fclose(f) != 0)
		rc = 2;
	free(image);
	return rc;
}

static FILE *open_source(const uint16_t *sourceFile)
{
	char *source = utf8(sourceFile);
	FILE *f = fopen(source, "r");
	free(source);
	return f;
}

/* Reads the next non-blank line of a source file, without its line end, into *line. */
static int next_serial(FILE *f, char **line, size_t *capacity)
{
	while (getline(line, capacity, f) != -1)
	{
		(*line)[strcspn(*line, "\r\n")] = 0;
		if ((*line)[strspn(*line, " \t")] != 0)
			return 1;
	}
	return 0;
}

/* Saves each serial of the source file as <directory>/<serial>.<extension> for each of count outputs. */
static int32_t save_set(const uint16_t *imageFormat, int32_t height, int32_t width, const uint16_t *sourceFile, int count, const uint16_t **directories, const uint16_t **extensions)
{
	char *line = NULL, path[4096], *directory[2], *extension[2];
	size_t capacity = 0;
	int32_t rc = 0;
	FILE *f = open_source(sourceFile);
	if (!f)
		return 1;
	for (int i = 0; i < count; i++)
	{
		directory[i] = utf8(directories[i]);
		extension[i] = utf8(extensions[i]);
	}
	while (rc == 0 && next_serial(f, &line, &capacity))
		for (int i = 0; rc == 0 && i < count; i++)
			rc = snprintf(path, sizeof path, "%s/%s.%s", directory[i], line, extension[i]) < (int)sizeof path ? save(line, imageFormat, height, width, path) : 2;
	for (int i = 0; i < count; i++)
	{
		free(directory[i]);
		free(extension[i]);
	}
	free(line);
	fclose(f);
	return rc;
}

/* The whole number after the '=' of a "Name=value" setting. */
static int setting(const uint16_t *text, long *value)
{
	char *s = utf8(text), *equals = strchr(s, '='), *end;
	int ok = equals && equals[1];
	if (ok)
	{
		errno = 0;
		*value = strtol(equals + 1, &end, 10);
		ok = *end == 0 && errno == 0;
	}
	free(s);
	return ok;
}

void FreeMemory(void *memToFree)
{
	free(memToFree);
}

int32_t Get2DMIMark(int32_t companyToken, const uint16_t *serialNumber, const uint16_t *markTypePtr, const uint16_t *imageFormat, int32_t imageHeight, int32_t imageWidth, uint8_t **twoDMIImagePtr, int32_t **sizeOf2DMIImagePtr)
{
	char *serial = utf8(serialNumber);
	uint8_t *image;
	int32_t size;
	int32_t rc = draw(serial, imageFormat, imageHeight, imageWidth, &image, &size);
	free(serial);
	if (rc == 0)
	{
		*twoDMIImagePtr = image;
		*sizeOf2DMIImagePtr = malloc(sizeof(int32_t));
		**sizeOf2DMIImagePtr = size;
	}
	return rc;
}

int32_t Save2DMIMark(int32_t companyToken, const uint16_t *serialNumber, const uint16_t *markTypePtr, const uint16_t *imageFormat, int32_t imageHeight, int32_t imageWidth, int32_t leftMargin, int32_t topMargin, const uint16_t *filename)
{
	char *serial = utf8(serialNumber), *path = utf8(filename);
	int32_t rc = save(serial, imageFormat, imageHeight, imageWidth, path);
	free(serial);
	free(path);
	return rc;
}

int32_t Save2DMIMarkSet(int32_t companyToken, const uint16_t *markTypePtr, const uint16_t *imageFormat, int32_t imageHeight, int32_t imageWidth, int32_t leftMargin, int32_t topMargin,
	const uint16_t *fileExtension, const uint16_t *sourceFile, const uint16_t *destinationDirectory, int32_t benchmarkYN, int32_t logType)
{
	return save_set(imageFormat, imageHeight, imageWidth, sourceFile, 1, &destinationDirectory, &fileExtension);
}

int32_t Save2DMIMarkSets(int32_t companyToken, const uint16_t *markTypePtr, const uint16_t *imageFormat, int32_t imageHeight, int32_t imageWidth, int32_t leftMargin, int32_t topMargin,
	const uint16_t *fileExtension, const uint16_t *optionalFileExtension, const uint16_t *sourceFile, const uint16_t *destinationDirectory, const uint16_t *optionalDestinationDirectory,
	int32_t benchmarkYN, int32_t logType)
{
	const uint16_t *directories[] = { destinationDirectory, optionalDestinationDirectory };
	const uint16_t *extensions[] = { fileExtension, optionalFileExtension };
	return save_set(imageFormat, imageHeight, imageWidth, sourceFile, 2, directories, extensions);
}

/* Lays each serial numCopies times on sheets of Columns x Rows slots, row by row from column printX,
 * row printY of sheet 1, and writes sheet N as <destinationDirectory>/sheet<N>.<fileExtension>,
 * a line "<serial> <x> <y>" for each slot used. */
int32_t Print2DMIMarkSet(int32_t companyToken, const uint16_t *markTypePtr, const uint16_t *markTypeToPLTPtr, const uint16_t *imageFormat, int32_t imageHeight, int32_t imageWidth,
	int32_t leftMargin, int32_t topMargin, const uint16_t *fileExtension, const uint16_t *sourceFile, const uint16_t *destinationDirectory, int32_t benchmarkYN, int32_t logType,
	int32_t numCopies, int32_t printX, int32_t printY, const uint16_t *settingsColumnsCharPtr, const uint16_t *settingsRowsCharPtr, const uint16_t *settingsLeftMarginCharPtr,
	const uint16_t *settingsTopMarginCharPtr, const uint16_t *settingsStepXCharPtr, const uint16_t *settingsStepYCharPtr, const uint16_t *settingsTextXCharPtr,
	const uint16_t *settingsTextYCharPtr, const uint16_t *settingsFontSizeCharPtr, const uint16_t *settingsPrintTypePtr)
{
	const uint16_t *settings[] = { settingsColumnsCharPtr, settingsRowsCharPtr, settingsLeftMarginCharPtr, settingsTopMarginCharPtr, settingsStepXCharPtr,
		settingsStepYCharPtr, settingsTextXCharPtr, settingsTextYCharPtr, settingsFontSizeCharPtr };
	long value[9];
	for (int i = 0; i < 9; i++)
		if (!setting(settings[i], &value[i]))
			return 5;
	long columns = value[0], slots = columns * value[1], slot = (long)printY * columns + printX, sheet = -1;
	if (columns < 1 || value[1] < 1)
		return 5;
	char *line = NULL, path[4096];
	size_t capacity = 0;
	uint64_t serial;
	int32_t rc = 0;
	FILE *f = open_source(sourceFile), *out = NULL;
	if (!f)
		return 1;
	char *directory = utf8(destinationDirectory), *extension = utf8(fileExtension);
	while (rc == 0 && next_serial(f, &line, &capacity))
	{
		if (!serial_value(line, &serial))
			rc = 4;
		for (int copy = 0; rc == 0 && copy < numCopies; copy++, slot++)
		{
			if (slot / slots != sheet)
			{
				if (out)
					fclose(out);
				sheet = slot / slots;
				out = snprintf(path, sizeof path, "%s/sheet%ld.%s", directory, sheet + 1, extension) < (int)sizeof path ? fopen(path, "w") : NULL;
				if (!out)
					rc = 2;
			}
			if (out)
				fprintf(out, "%s %ld %ld\n", line, value[2] + slot % slots % columns * value[4], value[3] + slot % slots / columns * value[5]);
		}
	}
	if (out && fclose(out) != 0)
		rc = 2;
	free(directory);
	free(extension);
	free(line);
	fclose(f);
	return rc;
}
