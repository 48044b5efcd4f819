// MsgLogger: the native logging library behind pririvo.Logging.Logger (Logger.cs, SafeNativeMethods).
// Windows: build as MsgLogger.dll (cl /LD /EHsc MsgLogger.cpp ole32.lib advapi32.lib); the names are
// exported undecorated (extern "C"; on 32-bit the linker pragmas below drop the __stdcall @n suffix).
// Elsewhere: libMsgLogger.so, built by pririvoLogging.csproj with g++; Mono maps "MsgLogger.dll" to it.
// Strings arrive as UTF-16 (wchar_t on Windows, char16_t elsewhere); the log file is UTF-8 text.
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <mutex>
#include <string>
#ifdef _WIN32
#include <windows.h>
#include <objbase.h>
typedef wchar_t utf16;
#define MSGLOG_API extern "C" __declspec(dllexport)
#define MSGLOG_CALL __stdcall
#if defined(_M_IX86)
#pragma comment(linker, "/EXPORT:LogMsg=_LogMsg@12")
#pragma comment(linker, "/EXPORT:SetLogFile=_SetLogFile@4")
#pragma comment(linker, "/EXPORT:GetLogFile=_GetLogFile@0")
#pragma comment(linker, "/EXPORT:SetLogLevel=_SetLogLevel@4")
#pragma comment(linker, "/EXPORT:SetCategories2Log=_SetCategories2Log@4")
#pragma comment(linker, "/EXPORT:SetLogFormat=_SetLogFormat@4")
#pragma comment(linker, "/EXPORT:SetMaxLogFileSize=_SetMaxLogFileSize@4")
#pragma comment(linker, "/EXPORT:ShutdownLogging=_ShutdownLogging@0")
#endif
#else
#include <pwd.h>
#include <sys/syscall.h>
#include <sys/time.h>
#include <time.h>
#include <unistd.h>
typedef char16_t utf16;
#define MSGLOG_API extern "C" __attribute__((visibility("default")))
#define MSGLOG_CALL
#endif

// Values of LogSeverities, LogCategories and LogFormat in Logger.cs.
static const char *s_asSeverities[] = { "Debug", "Verbose", "Info", "Warning", "Error", "Critical" };
static const char *s_asCategories[] = { "FileSystem", "Registry", "ActiveDirectory", "Database", "XML",
    "Logon", "Logoff", "Import", "Export", "Migration", "Synchronization", "Backup", "Restore", "Scan",
    "General", "Profile", "Network" };
static const unsigned int FMT_TIMESTAMP = 1, FMT_THREADID = 2, FMT_USERNAME = 4, FMT_SEVERITY = 8,
    FMT_CATEGORY = 16, FMT_TOLOGFILE = 0x80000000u;

static std::mutex m_oLock;
static std::u16string m_sLogFile;
static FILE *m_pFile = NULL;
static unsigned long m_nFileSize = 0;
static unsigned int m_nLevel = 2;                 // Info
static unsigned int m_nCategories = 0xFFFFFFFFu;  // All
static unsigned int m_nFormat = FMT_TIMESTAMP | FMT_THREADID | FMT_USERNAME | FMT_SEVERITY | FMT_CATEGORY | FMT_TOLOGFILE;
static unsigned long m_nMaxFileSize = 10485760;   // 10 MB, the GUI's default; 0 means no limit
static std::string m_sUserName;

static std::string ToUtf8(const utf16 *s)
{
    std::string sOut;
    for (; s && *s; s++)
    {
        unsigned long c = (unsigned short)*s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000)
        {
            c = 0x10000 + ((c - 0xD800) << 10) + ((unsigned short)s[1] - 0xDC00);
            s++;
        }
        if (c < 0x80) { sOut += (char)c; }
        else if (c < 0x800) { sOut += (char)(0xC0 | (c >> 6)); sOut += (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { sOut += (char)(0xE0 | (c >> 12)); sOut += (char)(0x80 | ((c >> 6) & 0x3F)); sOut += (char)(0x80 | (c & 0x3F)); }
        else { sOut += (char)(0xF0 | (c >> 18)); sOut += (char)(0x80 | ((c >> 12) & 0x3F)); sOut += (char)(0x80 | ((c >> 6) & 0x3F)); sOut += (char)(0x80 | (c & 0x3F)); }
    }
    return sOut;
}

static FILE *OpenFile(const char *sMode)
{
#ifdef _WIN32
    return _wfopen((const wchar_t *)m_sLogFile.c_str(), sMode[0] == 'a' ? L"ab" : L"wb");
#else
    return fopen(ToUtf8(m_sLogFile.c_str()).c_str(), sMode);
#endif
}

// When the next line would take the file past the maximum size, the file is renamed to
// "<file>.old" (replacing an older one) and a new file is started.
static void RollFile()
{
    fclose(m_pFile);
#ifdef _WIN32
    std::wstring sOld = std::wstring((const wchar_t *)m_sLogFile.c_str()) + L".old";
    _wremove(sOld.c_str());
    _wrename((const wchar_t *)m_sLogFile.c_str(), sOld.c_str());
#else
    std::string sFile = ToUtf8(m_sLogFile.c_str());
    rename(sFile.c_str(), (sFile + ".old").c_str());
#endif
    m_pFile = OpenFile("w");
    m_nFileSize = 0;
}

static std::string LinePrefix(unsigned int nSeverity, unsigned int nCategory)
{
    char sBuf[128];
    std::string sOut;
    if (m_nFormat & FMT_TIMESTAMP)
    {
#ifdef _WIN32
        SYSTEMTIME t;
        GetLocalTime(&t);
        snprintf(sBuf, sizeof(sBuf), "%04d-%02d-%02d %02d:%02d:%02d.%03d ", t.wYear, t.wMonth, t.wDay, t.wHour, t.wMinute, t.wSecond, t.wMilliseconds);
#else
        struct timeval tv;
        struct tm t;
        gettimeofday(&tv, NULL);
        localtime_r(&tv.tv_sec, &t);
        snprintf(sBuf, sizeof(sBuf), "%04d-%02d-%02d %02d:%02d:%02d.%03d ", t.tm_year + 1900, t.tm_mon + 1, t.tm_mday, t.tm_hour, t.tm_min, t.tm_sec, (int)(tv.tv_usec / 1000));
#endif
        sOut += sBuf;
    }
    if (m_nFormat & FMT_THREADID)
    {
#ifdef _WIN32
        snprintf(sBuf, sizeof(sBuf), "[%lu] ", (unsigned long)GetCurrentThreadId());
#else
        snprintf(sBuf, sizeof(sBuf), "[%ld] ", (long)syscall(SYS_gettid));
#endif
        sOut += sBuf;
    }
    if (m_nFormat & FMT_USERNAME)
    {
        if (m_sUserName.empty())
        {
#ifdef _WIN32
            wchar_t sName[257];
            DWORD nLen = 257;
            m_sUserName = GetUserNameW(sName, &nLen) ? ToUtf8(sName) : "?";
#else
            struct passwd *pPwd = getpwuid(geteuid());
            m_sUserName = pPwd ? pPwd->pw_name : "?";
#endif
        }
        sOut += m_sUserName + " ";
    }
    if (m_nFormat & FMT_SEVERITY)
    {
        sOut += nSeverity < 6 ? s_asSeverities[nSeverity] : "?";
        sOut += " ";
    }
    if (m_nFormat & FMT_CATEGORY)
    {
        // A single named bit is written by name, any other set of bits as a hex number.
        int i = 0;
        while (i < 17 && nCategory != (1u << i))
        {
            i++;
        }
        snprintf(sBuf, sizeof(sBuf), "0x%X", nCategory);
        sOut += i < 17 ? s_asCategories[i] : sBuf;
        sOut += " ";
    }
    return sOut;
}

MSGLOG_API void MSGLOG_CALL LogMsg(unsigned int nSeverity, unsigned int nCategory, const utf16 *sMsg)
{
    std::lock_guard<std::mutex> oGuard(m_oLock);
    if (nSeverity < m_nLevel || m_nLevel >= 6 || 0 == (nCategory & m_nCategories) || !(m_nFormat & FMT_TOLOGFILE) || m_sLogFile.empty())
    {
        return;
    }
    if (NULL == m_pFile)
    {
        m_pFile = OpenFile("a");
        if (NULL == m_pFile)
        {
            return;
        }
        fseek(m_pFile, 0, SEEK_END);
        m_nFileSize = (unsigned long)ftell(m_pFile);
    }
    std::string sLine = LinePrefix(nSeverity, nCategory) + ToUtf8(sMsg) + "\n";
    // A single line longer than the maximum is still written, into a new file of its own.
    if (m_nMaxFileSize > 0 && m_nFileSize > 0 && m_nFileSize + sLine.size() > m_nMaxFileSize)
    {
        RollFile();
        if (NULL == m_pFile)
        {
            return;
        }
    }
    fwrite(sLine.data(), 1, sLine.size(), m_pFile);
    fflush(m_pFile);
    m_nFileSize += (unsigned long)sLine.size();
}

MSGLOG_API void MSGLOG_CALL SetLogFile(const utf16 *sFile)
{
    std::lock_guard<std::mutex> oGuard(m_oLock);
    if (m_pFile)
    {
        fclose(m_pFile);
        m_pFile = NULL;
    }
    m_sLogFile = sFile ? std::u16string((const char16_t *)sFile) : std::u16string();
}

// The caller frees the result (CoTaskMemFree on Windows, free under Mono).
MSGLOG_API utf16 *MSGLOG_CALL GetLogFile(void)
{
    std::lock_guard<std::mutex> oGuard(m_oLock);
    size_t nBytes = (m_sLogFile.size() + 1) * sizeof(utf16);
#ifdef _WIN32
    utf16 *sOut = (utf16 *)CoTaskMemAlloc(nBytes);
#else
    utf16 *sOut = (utf16 *)malloc(nBytes);
#endif
    if (sOut)
    {
        memcpy(sOut, m_sLogFile.c_str(), nBytes);
    }
    return sOut;
}

MSGLOG_API void MSGLOG_CALL SetLogLevel(unsigned int nLevel)
{
    std::lock_guard<std::mutex> oGuard(m_oLock);
    m_nLevel = nLevel;
}

MSGLOG_API void MSGLOG_CALL SetCategories2Log(unsigned int nMask)
{
    std::lock_guard<std::mutex> oGuard(m_oLock);
    m_nCategories = nMask;
}

// ToEventlog is accepted but this library writes to the log file only.
MSGLOG_API void MSGLOG_CALL SetLogFormat(unsigned int nFormat)
{
    std::lock_guard<std::mutex> oGuard(m_oLock);
    m_nFormat = nFormat;
}

MSGLOG_API void MSGLOG_CALL SetMaxLogFileSize(unsigned int nBytes)
{
    std::lock_guard<std::mutex> oGuard(m_oLock);
    m_nMaxFileSize = nBytes;
}

// Flushes and closes the log file; a later LogMsg opens it again.
MSGLOG_API void MSGLOG_CALL ShutdownLogging(void)
{
    std::lock_guard<std::mutex> oGuard(m_oLock);
    if (m_pFile)
    {
        fclose(m_pFile);
        m_pFile = NULL;
    }
}
