/*
 * Sends three datagrams through the sender program to a shown server form, then checks that the
 * form lists and counts only two of them. The test pumps UI events until the expected state
 * appears or ten seconds pass.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Commun;
using Serveur;
using Xunit;

public class ServeurTests
{
    [Fact]
    public void AfficheChaqueMessageRecu()
    {
        // Any access to a control from a thread other than its creator now throws, so the form
        // must marshal its updates.
        Control.CheckForIllegalCrossThreadCalls = true;
        Fm_serveur fm = new Fm_serveur();
        fm.Show();
        ListBox lb = (ListBox)fm.Controls["lb_messages"];
        Label lbl = (Label)fm.Controls["lbl_nbMessages"];
        Emetteur.Program.Main(new[] { new String('x', 1000), "Bonjour", "" });

        Stopwatch chrono = Stopwatch.StartNew();
        // Both conditions must hold because the list and the label may update at different
        // moments.
        while ((lb.Items.Count < 2 || lbl.Text != "Nombre de messages reçus : 2") && chrono.ElapsedMilliseconds < 10000)
        {
            Application.DoEvents();
        }
        String ip = UtilIP.getAdrIpLocaleV4().ToString();
        // The items are sorted because arrival order is not fixed. The empty text is expected to
        // appear as "ip -> ".
        Assert.Equal(new[] { ip + " -> ", ip + " -> Bonjour" }, lb.Items.Cast<String>().OrderBy(s => s));
        Assert.Equal("Nombre de messages reçus : 2", lbl.Text);
    }
}
