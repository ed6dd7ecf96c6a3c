/*
 * Sends a GameCall to the engine and returns a Unity Coroutine that callers can yield on.
 */
using PelroRex.Lib.Events;
using UnityEngine;

namespace PelroRex.Lib.Net {

    /** エンジンとのやり取り */
    public interface IConnector {
        Coroutine send(GameCall call);
    }
}
