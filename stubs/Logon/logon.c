/*
 * Stand-in for the Windows logon (LogonUserA from advapi32.dll, CloseHandle and GetLastError from
 * kernel32.dll), mapped by dllmap in JaldeRix.exe.config. LogonUserA checks the account against
 * directory.xml in the current folder, the file the directory stand-in keeps: it succeeds when
 * the password is the account's password and the account is neither disabled nor locked. Local
 * accounts are looked up for the domain "." or this machine's name; other domains fail.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

#define ERROR_LOGON_FAILURE 1326
#define ERROR_ACCOUNT_DISABLED 1331
#define ERROR_ACCOUNT_LOCKED_OUT 1909
#define UF_ACCOUNTDISABLE 0x2
#define UF_LOCKOUT 0x10

static int last_error = 0;

static char *read_file(const char *name)
{
	FILE *file = fopen(name, "rb");
	if (file == NULL)
		return NULL;
	fseek(file, 0, SEEK_END);
	long size = ftell(file);
	fseek(file, 0, SEEK_SET);
	char *text = malloc(size + 1);
	size_t read = fread(text, 1, size, file);
	text[read] = '\0';
	fclose(file);
	return text;
}

/* The value of attribute name in the tag from start to end, with XML's entities replaced. */
static int get_attribute(const char *start, const char *end, const char *name, char *value, size_t size)
{
	size_t length = strlen(name);
	for (const char *p = start; p + length + 2 < end; p++) {
		if ((p[-1] == ' ' || p[-1] == '\t' || p[-1] == '\n') && strncmp(p, name, length) == 0 && p[length] == '=' && p[length + 1] == '"') {
			const char *v = p + length + 2;
			size_t n = 0;
			while (v < end && *v != '"' && n + 1 < size) {
				static const char *entities[][2] = { { "&amp;", "&" }, { "&lt;", "<" }, { "&gt;", ">" }, { "&quot;", "\"" }, { "&apos;", "'" } };
				int replaced = 0;
				for (int i = 0; i < 5; i++) {
					size_t entity = strlen(entities[i][0]);
					if (strncmp(v, entities[i][0], entity) == 0) {
						value[n++] = entities[i][1][0];
						v += entity;
						replaced = 1;
						break;
					}
				}
				if (!replaced)
					value[n++] = *v++;
			}
			value[n] = '\0';
			return 1;
		}
	}
	return 0;
}

int LogonUserA(const char *user, const char *domain, const char *password, int logonType, int logonProvider, void **token)
{
	char host[256] = "";
	gethostname(host, sizeof(host));
	last_error = ERROR_LOGON_FAILURE;
	if (domain != NULL && strcmp(domain, ".") != 0 && strcasecmp(domain, host) != 0)
		return 0;
	char *text = read_file("directory.xml");
	if (text == NULL)
		return 0;
	char *computer = strstr(text, "<computer");
	char *computer_end = computer == NULL ? NULL : strstr(computer, "</computer>");
	int result = 0;
	for (char *tag = computer; computer_end != NULL && (tag = strstr(tag + 1, "<user")) != NULL && tag < computer_end; ) {
		char *end = strchr(tag, '>');
		char name[256], stored[256], flags[32] = "0";
		if (!get_attribute(tag, end, "name", name, sizeof(name)) || strcasecmp(name, user) != 0)
			continue;
		get_attribute(tag, end, "userFlags", flags, sizeof(flags));
		if (!get_attribute(tag, end, "password", stored, sizeof(stored)) || strcmp(stored, password) != 0)
			break;
		if (atoi(flags) & UF_ACCOUNTDISABLE)
			last_error = ERROR_ACCOUNT_DISABLED;
		else if (atoi(flags) & UF_LOCKOUT)
			last_error = ERROR_ACCOUNT_LOCKED_OUT;
		else {
			last_error = 0;
			*token = (void *)1;
			result = 1;
		}
		break;
	}
	free(text);
	return result;
}

int CloseHandle(void *handle)
{
	return 1;
}

int GetLastError(void)
{
	return last_error;
}
