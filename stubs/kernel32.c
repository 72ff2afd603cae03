/* Stand-in for GetBinaryType of Windows' kernel32.dll, so that SetupInstall can run under Mono on Linux.
   Mono maps kernel32.dll to __Internal: build this file as a shared library and load it with LD_PRELOAD.
   It reads the file's MZ/PE header and reports 6 (SCS_64BIT_BINARY) for an x64 or ARM64 image and
   0 (SCS_32BIT_BINARY) for any other; it returns 0 when the file can't be read or isn't a PE file.
   Backslashes in the path stand for '/', as MONO_IOMAP=all maps them for the program's other calls. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

int GetBinaryType(const char *path, unsigned int *type)
{
	unsigned char dos_header[64], pe_header[6];
	unsigned long pe_offset;
	unsigned int machine;
	char *unix_path, *c;
	FILE *file;
	int read_ok;

	unix_path = strdup(path);
	if (unix_path == NULL)
		return 0;
	for (c = unix_path; *c; c++)
		if (*c == '\\')
			*c = '/';
	file = fopen(unix_path, "rb");
	free(unix_path);
	if (file == NULL)
		return 0;

	read_ok = fread(dos_header, 1, sizeof dos_header, file) == sizeof dos_header
		&& dos_header[0] == 'M' && dos_header[1] == 'Z';
	if (read_ok)
	{
		pe_offset = dos_header[0x3C] | dos_header[0x3D] << 8 | (unsigned long)dos_header[0x3E] << 16 | (unsigned long)dos_header[0x3F] << 24;
		read_ok = fseek(file, (long)pe_offset, SEEK_SET) == 0
			&& fread(pe_header, 1, sizeof pe_header, file) == sizeof pe_header
			&& memcmp(pe_header, "PE\0\0", 4) == 0;
	}
	fclose(file);
	if (!read_ok)
		return 0;

	machine = pe_header[4] | pe_header[5] << 8;
	*type = (machine == 0x8664 || machine == 0xAA64) ? 6 : 0;
	return 1;
}
