/* Stand-in for the model service process (Evritra.PFMService/pfmService.exe) that DravoVel.Invoke
   keeps running. Like the service, it is found by its process name "pfmService" and stays up until
   it is stopped; the model itself is not part of it.
   On Linux .NET takes the process name from comm, or from argv[0]'s file name when that starts with
   comm; both would say pfmService.exe here, so both are set to pfmService. */
#include <string.h>
#include <sys/prctl.h>
#include <unistd.h>

int main(int argc, char **argv)
{
    size_t length = strlen(argv[0]);
    memset(argv[0], 0, length);
    strncpy(argv[0], "pfmService", length);
    prctl(PR_SET_NAME, "pfmService");
    for (;;)
        pause();
}
