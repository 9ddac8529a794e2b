using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galrinex.VrPlayer.Internal
{
    /// <summary>
    /// The HTTP stack NetworkManager hands requests to (UnityHttp).
    /// </summary>
    public interface INetwork
    {
        bool IsRequesting();

        void Request(string url, Action<Texture2D> onRespond);

        void Request(string url, Dictionary<string, string> data, Action<string> onRespond, bool cache);
    }
}
