/*
 * A plain record that pairs a town action id and cast id with a user and a message.
 */
using PelroRex.Lib.Model;

namespace PelroRex.Town {

    public struct NotificationData {
        public int actionId;
        public int castId;
        public User user;
        public string message;
    }
}
