/*
 * A UI window with a search button. SetupSearchAction adds a listener to the button and returns
 * the window, so setup calls can be chained.
 */
using UnityEngine;
using UnityEngine.UI;
using PelroRex.UI;
using UnityEngine.Events;


namespace PelroRex.Discover
{
    public class TitleWindow : UIWindow
    {
        [SerializeField, Required]
        private Button SearchButton;


        public TitleWindow SetupSearchAction( UnityAction act )
        {
            SearchButton.onClick.AddListener( act );

            return this;
        }

        public override void Setup()
        {
            base.Setup();
        }
    }
}
