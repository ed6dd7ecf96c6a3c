/*
 * Defines the rows and the dialog of an achievements list. Each AchievementListElement shows the
 * title of one AchieveData. AchievementListWindow, a list dialog of these rows, hides the
 * background of odd-numbered rows.
 */
using UnityEngine;
using UnityEngine.UI;
using PelroRex.Lib;
using PelroRex.Lib.Events;
using PelroRex.Lib.Model;
using PelroRex.UI;
using PelroRex.UI.Dialogs;
using PelroRex.UI.Elements;

namespace PelroRex.Achieve
{
    public class AchievementListElement : DataElement<AchieveData>
    {
        [SerializeField, Required]
        private Text AchievementNameText;

        [SerializeField, Required]
        private Image BGImage;

        public void HideBG()
        {
            // Fully transparent, so the row shows no background.
            BGImage.color = new Color( 0, 0, 0, 0 );
        }

        public override void SetData( AchieveData data )
        {
            AchievementNameText.text = data.atitle;
        }
    }
    
    public class AchievementListWindow : ElementListDialog<AchievementListElement, AchieveData>
    {
        protected override void ElementAdded( AchievementListElement element, int element_number )
        {
            base.ElementAdded( element, element_number );

            // Odd numbers such as 1 and 3 lose their background while even ones keep it, which
            // gives alternating rows.
            if ( element_number % 2 == 1 )
                element.HideBG();
        }
    }
}
