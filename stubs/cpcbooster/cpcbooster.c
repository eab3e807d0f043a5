/*
 * Stand-in for the CPC Booster, the box on the serial line that plays the register frames the
 * program sends (Player's PrepareFeedsToHardware): a pseudo-terminal linked as COMn in the working
 * directory, where Mono's SerialPort opens "COM" + n, and a reader that writes each frame it
 * receives as one line of hexadecimal bytes to a file.
 *
 * A frame is 10 bytes; when byte 9 flags a new envelope (bit 7) or a new replay frequency (bit 6)
 * an 11th byte follows.
 *
 * Use: cpcbooster COM1 frames.txt    (runs until it is stopped)
 * The program must run with LD_PRELOAD=ptyioctl.so, which answers the modem-control ioctls that
 * Mono's SerialPort makes and a pseudo-terminal refuses.
 */
#define _DEFAULT_SOURCE
#define _XOPEN_SOURCE 600
#include <fcntl.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <termios.h>
#include <unistd.h>

static const char *link_name;

static void remove_link(int signal_number)
{
    (void)signal_number;
    unlink(link_name);
    _exit(0);
}

int main(int argc, char **argv)
{
    if (argc != 3)
    {
        fprintf(stderr, "Use: cpcbooster COMn frames-file\n");
        return 2;
    }
    link_name = argv[1];

    int master = posix_openpt(O_RDWR | O_NOCTTY);
    if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
    {
        perror("cpcbooster: pseudo-terminal");
        return 1;
    }
    /* The slave stays open here too, in raw mode, so that the line neither changes the bytes nor
       ends when the program closes its side. */
    int slave = open(ptsname(master), O_RDWR | O_NOCTTY);
    struct termios raw;
    tcgetattr(slave, &raw);
    cfmakeraw(&raw);
    tcsetattr(slave, TCSANOW, &raw);

    unlink(link_name);
    if (symlink(ptsname(master), link_name) != 0)
    {
        perror("cpcbooster: link");
        return 1;
    }
    signal(SIGTERM, remove_link);
    signal(SIGINT, remove_link);

    FILE *frames = fopen(argv[2], "a");
    if (frames == NULL)
    {
        perror("cpcbooster: frames file");
        remove_link(0);
    }
    unsigned char frame[11];
    int length = 0;
    unsigned char byte;
    while (read(master, &byte, 1) == 1)
    {
        frame[length++] = byte;
        int expected = (length >= 10 && (frame[9] & 0xC0) != 0) ? 11 : 10;
        if (length == expected)
        {
            for (int i = 0; i < length; i++)
                fprintf(frames, i ? " %02X" : "%02X", frame[i]);
            fputc('\n', frames);
            fflush(frames);
            length = 0;
        }
    }
    remove_link(0);
    return 0;
}
