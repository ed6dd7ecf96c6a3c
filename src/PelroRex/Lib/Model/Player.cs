/*
 * The local user: a User whose kind is switched from NPC to MYSELF.
 */
namespace PelroRex.Lib.Model
{
    public class Player : User
	{
		public Player(int id):base(id){
			ukind = UserKind.MYSELF;
		}
	}
}
