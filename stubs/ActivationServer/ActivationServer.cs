// Stand-in for the vendor's licence activation server, which frmEnterLicense (003) reaches through
// UniCom. Built on UniCom's own server side (port monitor); it reads each ActivationRequest and
// refuses it: no product is ever activated here.
using System;
using System.IO;
using System.Threading;
using LANRIVEX.ActivationLib;

namespace ActivationServer
{
	public class ActivationServer : UniCom.iUniComEvents
	{
		private UniCom.UniCom unicom;

		/// <summary>Starts listening with the UniCom settings file given (its Local Monitor Port).</summary>
		public ActivationServer(string settingsFile)
		{
			unicom = new UniCom.UniCom(this);
			unicom.SetSettings(settingsFile);
			unicom.StartPortMonitor();
		}

		public void Close()
		{
			unicom.Close();
		}

		static void Main(string[] args)
		{
			new ActivationServer(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "activation_server.ini"));
			Console.WriteLine("Activation server stand-in: every request is refused.");
			Thread.Sleep(Timeout.Infinite);
		}

		public void OnUCMessageReceived(int connectionID, UniCom.UniComMessage message)
		{
			ActivationRequest request = unicom.ParseBytesToObject(message.Data) as ActivationRequest;
			string text = request == null ? "Geen activatieverzoek ontvangen." : "Activatie geweigerd voor productsleutel " + request.ProductKey + ".";
			Console.WriteLine(text);
			unicom.SendMessage(connectionID, unicom.ParseObjectToBytes(new ActivationResponse(text, ActivationResponse.ReponseType.InvalidProductKey, null)));
		}

		public void OnUCConnectionEstablished(int connectionID) { }
		public void OnUCConnectionEstablishedFailed() { }
		public void OnUCClientConnected(int connectionID) { }
		public void OnUCMessageSent(int connectionID, int messageID) { }
		public void OnUCMessageSentFailed(int connectionID, int messageID) { }
		public void OnUCConnectionLost(int connectionID) { }
		public void OnUCError(UniCom.UniComError ue) { Console.WriteLine(ue); }
	}
}
