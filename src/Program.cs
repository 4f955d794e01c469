/*
 * Starts the server by running Fm_serveur's Windows Forms message loop.
 */
using System;
using System.Windows.Forms;

namespace Serveur
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Fm_serveur());
        }
    }
}
