/* Stand-in for ConfigAuth.dll, the licence library (configuration file, marks remaining, machine
 * check). No licence can be had here, so every call refuses: no file, setting or argument makes
 * it pass. */
#include <stdint.h>

int32_t LoadConfiguration(const uint16_t *filename)
{
	(void)filename;
	return 1;
}

int32_t SaveConfiguration(const uint16_t *filename)
{
	(void)filename;
	return 1;
}

int32_t GetNumberMarksRemaining(int32_t token, int32_t *numberMarksRemaining)
{
	(void)token;
	*numberMarksRemaining = 0;
	return 1;
}

int32_t ValidateMachine(void)
{
	return 1;
}
