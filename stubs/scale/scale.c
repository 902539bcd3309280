/*
 * Stand-in for the weighing machine (a device, not rebuilt here). It opens a pseudo-terminal,
 * links it under a serial-port name that SerialPort.GetPortNames lists (default /dev/ttyUSB9)
 * and writes a slowly changing weight a line at a time, as a balance does: "+0012.3456 g".
 * Usage: scale [link-name] [seconds-between-readings]
 */
#define _XOPEN_SOURCE 600
#define _DEFAULT_SOURCE
#include <fcntl.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

static const char *link_name;

static void stop(int sig)
{
    (void)sig;
    unlink(link_name);
    _exit(0);
}

int main(int argc, char **argv)
{
    link_name = argc > 1 ? argv[1] : "/dev/ttyUSB9";
    double interval = argc > 2 ? atof(argv[2]) : 0.5;

    int master = posix_openpt(O_RDWR | O_NOCTTY | O_NONBLOCK);
    if (master < 0 || grantpt(master) < 0 || unlockpt(master) < 0) {
        perror("pseudo-terminal");
        return 1;
    }
    const char *line = ptsname(master);

    /* Holding the line open keeps the writes going while no program has the port open; raw
       mode stops the line from echoing or translating the readings. */
    int hold = open(line, O_RDWR | O_NOCTTY);
    struct termios t;
    tcgetattr(hold, &t);
    cfmakeraw(&t);
    tcsetattr(hold, TCSANOW, &t);

    unlink(link_name);
    if (symlink(line, link_name) < 0) {
        perror(link_name);
        return 1;
    }
    signal(SIGINT, stop);
    signal(SIGTERM, stop);
    printf("weighing machine stand-in: %s -> %s\n", link_name, line);
    fflush(stdout);

    srand((unsigned)time(NULL));
    double weight = 12.3456;
    for (;;) {
        weight += (rand() % 2001 - 1000) / 10000.0;
        if (weight < 0)
            weight = 0;
        char reading[32];
        int n = snprintf(reading, sizeof reading, "%+010.4f g\r\n", weight);
        if (write(master, reading, n) < 0)
            tcflush(hold, TCIFLUSH); /* no reader and the buffer is full: drop the old readings */
        usleep((useconds_t)(interval * 1e6));
    }
}
