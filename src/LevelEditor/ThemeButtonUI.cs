/*
 * Shows one theme (a PieceBundle) as a button with its island image. select and deselect swap
 * between the bundle's selected and deselected island sprites. setLocked shows the lock overlay
 * with the bundle's sprite and turns off the button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor
{
    public class ThemeButtonUI : MonoBehaviour
    {
        [SerializeField] PieceBundle _theme;
        [Space]
        [SerializeField] Button _button;
        [SerializeField] Image img;
        [SerializeField] Image lockedOverlay;
        [SerializeField] Image lockedChest;

        public PieceBundle theme { get { return _theme; } }
        public Button button { get { return _button; } }


        void OnValidate()
        {
            if(img == null)
            {
                Debug.LogError( "Missing image assignment" ,this);
            }
            if(lockedOverlay == null)
            {
                Debug.LogError( "Missing image assignment" ,this);
            }
            if(lockedChest == null)
            {
                Debug.LogError( "Missing image assignment" ,this);
            }
        }




        public void select()
        {
            img.sprite = _theme.selectedIslandSprite;
        }



        public void deselect()
        {
            img.sprite = _theme.deselectedIslandSprite;
        }



        public void setLocked()
        {
            lockedChest.sprite = _theme.sprite;
            lockedOverlay.gameObject.SetActive( true );
            // Disabling the Button component stops it from responding to clicks while the object
            // stays visible.
            _button.enabled = false;
        }
    } //class
} //namespace
