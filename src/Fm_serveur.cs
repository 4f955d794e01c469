/*
 * Shows a window that listens for UDP datagrams on port 33000 of the local IPv4 address and lists
 * each received message with its sender. Receives are chained: init starts the first
 * BeginReceiveFrom, and each callback deserializes the shared buffer and then starts the next
 * receive into that same buffer. Each message goes to a BackgroundWorker started through the UI
 * synchronization context, and its completion handler updates the list and counter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Commun;

namespace Serveur
{
    public class Fm_serveur : Form
    {
        private Label lbl_nbMessages;
        private ListBox lb_messages;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lbl_nbMessages = new Label();
            this.lb_messages = new ListBox();
            this.SuspendLayout();
            // 
            // lbl_nbMessages
            // 
            this.lbl_nbMessages.AutoSize = true;
            this.lbl_nbMessages.Location = new Point(12, 9);
            this.lbl_nbMessages.Name = "lbl_nbMessages";
            this.lbl_nbMessages.Size = new Size(56, 13);
            this.lbl_nbMessages.TabIndex = 0;
            this.lbl_nbMessages.Text = "J'écoute...";
            // 
            // lb_messages
            // 
            this.lb_messages.FormattingEnabled = true;
            this.lb_messages.Location = new Point(15, 40);
            this.lb_messages.Name = "lb_messages";
            this.lb_messages.Size = new Size(265, 147);
            this.lb_messages.TabIndex = 1;
            // 
            // Fm_serveur
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(292, 215);
            this.Controls.Add(this.lb_messages);
            this.Controls.Add(this.lbl_nbMessages);
            this.Name = "Fm_serveur";
            this.Text = "Serveur 04";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private int nbMessages;
        private IPAddress adrIpLocale;
        private Socket sock;
        private int lgMessage = 1000;
        private IPEndPoint epRecepteur;
        private byte[] messageBytes;
        /// <summary>
        /// Captured in the constructor on the UI thread, so posting RunWorkerAsync through it makes
        /// RunWorkerCompleted run on that thread, where the controls may be changed.
        /// </summary>
        private SynchronizationContext contexteUI;

        public Fm_serveur()
        {
            InitializeComponent();
            init();
        }
        private void init()
        {
            nbMessages = 0;
            contexteUI = SynchronizationContext.Current;
            messageBytes = new byte[lgMessage];
            adrIpLocale = UtilIP.getAdrIpLocaleV4();
            sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            epRecepteur = new IPEndPoint(adrIpLocale, 33000);
            sock.Bind(epRecepteur);
            EndPoint epEmetteur = new IPEndPoint(IPAddress.Any, 0);
            sock.BeginReceiveFrom(messageBytes, 0, lgMessage, SocketFlags.None, ref epEmetteur, recevoir, null);
            
        }
        private void recevoir(IAsyncResult AR)
        {
            EndPoint epE = new IPEndPoint(IPAddress.Any, 0);
            try
            {
                sock.EndReceiveFrom(AR, ref epE);

                // The buffer must be read before it is cleared and reused by the next receive.
                MessageReseau mesRecu = MessageReseau.Deserialiser(messageBytes);
                BackgroundWorker workerMsg = new BackgroundWorker();
                workerMsg.DoWork += new DoWorkEventHandler(worker_DoWork);
                workerMsg.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                contexteUI.Post(o => workerMsg.RunWorkerAsync(mesRecu), null);
            }
            catch (Exception)
            {
            }

            // Zeroing stops a shorter next datagram from keeping trailing bytes of the previous
            // one.
            Array.Clear(messageBytes, 0, messageBytes.Length);
            // Re-arms listening even after an exception above, so one bad datagram does not end
            // reception.
            sock.BeginReceiveFrom(messageBytes, 0, lgMessage, SocketFlags.None, ref epE, recevoir, null);
        }
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a pool thread; Interlocked keeps the count exact when several workers
            // overlap.
            Interlocked.Increment(ref nbMessages);
            e.Result = e.Argument;
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            MessageReseau m = (MessageReseau)e.Result;
            String s = m.IpEmetteur.ToString() + " -> " + m.Texte;
            lb_messages.Items.Add(s);
            lbl_nbMessages.Text = "Nombre de messages reçus : " + nbMessages.ToString();
        }
    }
}
