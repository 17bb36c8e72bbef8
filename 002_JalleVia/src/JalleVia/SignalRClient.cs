using JalleVia.Models.MapRealtime;
using Microsoft.AspNet.SignalR.Client;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JalleVia
{
    /// <summary>
    /// The app's connection to the realtime service (ConnectServices.urlRealtime): a SignalR hub
    /// connection that carries the user's id and token in its query string. RealTimeToServer calls
    /// the hub's "RealTimeToServer" with a DataRealtime; the hub calls "ReLoadData" (text, group
    /// id, user id) on the clients, which raises OnReLoadData.
    /// </summary>
    public class SignalRClient
    {
        public const string HubName = "ChatHub";

        private readonly HubConnection connection;
        private readonly IHubProxy proxy;

        public event Action<string, long, long> OnReLoadData;

        public SignalRClient(string url, string userId, string token)
        {
            connection = new HubConnection(url, new Dictionary<string, string>
            {
                { "userId", userId },
                { "token", token }
            });
            proxy = connection.CreateHubProxy(HubName);
            proxy.On<string, long, long>("ReLoadData", (text, groupId, id) => OnReLoadData?.Invoke(text, groupId, id));
        }

        public bool IsConnectedOrConnecting =>
            connection.State == ConnectionState.Connected || connection.State == ConnectionState.Connecting || connection.State == ConnectionState.Reconnecting;

        /// <summary>
        /// Starts the connection in the background when it is not already started; a failure is
        /// logged and leaves the client disconnected.
        /// </summary>
        public async void Start()
        {
            if (connection.State != ConnectionState.Disconnected)
                return;
            try
            {
                await connection.Start();
            }
            catch (Exception ex)
            {
                Debug.WriteLine("SignalRClient.Start: " + ex.Message);
            }
        }

        public void Stop()
        {
            connection.Stop();
        }

        public async void RealTimeToServer(DataRealtime data)
        {
            try
            {
                await proxy.Invoke("RealTimeToServer", data);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("SignalRClient.RealTimeToServer: " + ex.Message);
            }
        }
    }
}
