#!/bin/sh
# Stand-in printer: a CUPS queue named PDF that writes each job as a PDF file into $HOME/PDF.
# Starts the CUPS scheduler if it is not running, then makes the queue the default printer.
# Needs Debian's cups and printer-driver-cups-pdf, and root.
set -e
if ! lpstat -r 2>/dev/null | grep -q "scheduler is running"; then
    cupsd
    until lpstat -r 2>/dev/null | grep -q "scheduler is running"; do sleep 1; done
fi
lpadmin -p PDF -v cups-pdf:/ -E -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d PDF
