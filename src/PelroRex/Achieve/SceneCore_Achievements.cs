/*
 * On receiving a message, requests the achievement list through a GameCall named GetAchieves. When
 * the listener gets the result, it shows the list in a modal AchievementListWindow whose close
 * action switches the view to Home.
 */
using PelroRex.Lib;
using PelroRex.Lib.Events;
using PelroRex.Lib.Model;
using PelroRex.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PelroRex.Achieve
{
    public class SceneCore_Achievements : MonoBehaviour, IReceiver
    {
        [SerializeField, Required]
        private AchievementListWindow AchievementListWindowPrefab;

        public void receive( params object[] parameter )
        {
            var call = new GameCall( "GetAchieves" );

            call.AddListener( ( b, val ) => {
                var arr = (AchieveData[])val;

                // A null result opens no window, so there is no close action and no change to
                // Home.
                if ( arr != null ) {

                UIManager.ShowModal<AchievementListWindow>( AchievementListWindowPrefab, true )
                .AddElements( arr )
                .AddCloseAction( () => ManagerObject.instance.view.change( "Home" ) );
                }
            } );

            ManagerObject.instance.connect.send( call );
        }
    }
}
