/*
 * Shows a popup over a station piece where the user picks one of four station types and toggles
 * four passenger-generation flags, all stored on that piece's stationProperties. open stores the
 * PieceInstance, activates the panel, moves it over the station's screen position and repaints the
 * buttons. Each button listener set up in Awake changes currentStation and then calls
 * updateStation, which redraws every button and writes stationProperties back to the piece. The
 * listeners use currentStation without a check, so they rely on open having run first. close
 * clears that reference, fades out the darken overlay and plays the Pop out animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor
{
    public class StationEditUI : MonoBehaviour
    {
        [SerializeField] Button stationButton1;
        [SerializeField] Button stationButton2;
        [SerializeField] Button stationButton3;
        [SerializeField] Button stationButton4;
        [SerializeField] Button passengerButton1;
        [SerializeField] Button passengerButton2;
        [SerializeField] Button passengerButton3;
        [SerializeField] Button passengerButton4;

        [SerializeField] Fade darken;

        /// <summary>
        /// Piece being edited; set by open, cleared by close, and read by every button listener and
        /// by updateStation.
        /// </summary>
        private PieceInstance currentStation;

        /// <summary>
        /// Alpha given to buttons whose option is not active; active buttons get full alpha 1.
        /// </summary>
        [Range(0f, 1f)] public float disabledAlpha = 0.6f;



        public void open( PieceInstance instance )
        {
            currentStation = instance;

            gameObject.SetActive( true );
            RectTransform rect = GetComponent<RectTransform>();
            // Resets the panel to its anchor first, so the point converted into its local space
            // can be used directly as its new anchored position.
            rect.anchoredPosition = Vector2.zero;
            Vector2 localPoint;
            // The null camera argument suits a screen-space overlay canvas; the station's world
            // position is first projected to screen pixels by the main camera.
            if(!RectTransformUtility.ScreenPointToLocalPointInRectangle( rect, Camera.main.WorldToScreenPoint( instance.gameObject.transform.position ), null, out localPoint ))
            {
                // Only logs the failure; the panel is still moved to whatever localPoint holds.
                Debug.LogError( "Station is not within UI", this );
            }
            rect.anchoredPosition = localPoint;

            updateStation();
        }


        public void close()
        {
            // Makes a second close a no-op, so the fade and Pop run once per open.
            if(currentStation == null) return;
            currentStation = null;

            // Unity's overloaded check on this is false once the component is destroyed, so no
            // fade or animation runs on a torn-down panel.
            if(this && this.gameObject != null)
            {
                if(darken != null)
                {
                    darken.fadeOut();
                }

                GetComponent<Pop>().perform(@out: true);
            }
        }





        void Awake()
        {
            // Station buttons 1 to 4 set type to 0 to 3 in order; updateStation maps each type
            // back to the same button.
            stationButton1.onClick.AddListener( () =>
            {
                currentStation.stationProperties.type = 0;
                updateStation();
            } );
            stationButton2.onClick.AddListener( () =>
            {
                currentStation.stationProperties.type = 1;
                updateStation();
            } );
            stationButton3.onClick.AddListener( () =>
            {
                currentStation.stationProperties.type = 2;
                updateStation();
            } );
            stationButton4.onClick.AddListener( () =>
            {
                currentStation.stationProperties.type = 3;
                updateStation();
            } );
            passengerButton1.onClick.AddListener( () =>
            {
                // Passenger buttons toggle their flag, so pressing twice restores it.
                currentStation.stationProperties.generateType0 = !currentStation.stationProperties.generateType0;

                updateStation();
            } );
            passengerButton2.onClick.AddListener( () =>
            {
                currentStation.stationProperties.generateType1 = !currentStation.stationProperties.generateType1;

                updateStation();
            } );
            passengerButton3.onClick.AddListener( () =>
            {
                currentStation.stationProperties.generateType2 = !currentStation.stationProperties.generateType2;

                updateStation();
            } );
            passengerButton4.onClick.AddListener( () =>
            {
                currentStation.stationProperties.generateType3 = !currentStation.stationProperties.generateType3;

                updateStation();
            } );
        }



        /// <summary>
        /// All four station buttons are dimmed before the switch, so only the one matching type
        /// ends at full alpha. An unknown type logs and returns early, which leaves the passenger
        /// buttons and the write-back untouched.
        /// </summary>
        private void updateStation()
        {
            setColorDeselected( stationButton1 );
            setColorDeselected( stationButton2 );
            setColorDeselected( stationButton3 );
            setColorDeselected( stationButton4 );

            switch(currentStation.stationProperties.type)
            {
                case 0:
                    setColorSelected( stationButton1 );
                    break;
                case 1:
                    setColorSelected( stationButton2 );
                    break;
                case 2:
                    setColorSelected( stationButton3 );
                    break;
                case 3:
                    setColorSelected( stationButton4 );
                    break;
                default:
                    Debug.LogError( "Station type number " + currentStation.stationProperties.type + " not valid", currentStation.gameObject );
                    return;
            }

            if(currentStation.stationProperties.generateType0)
            {
                setColorSelected( passengerButton1 );
            }
            else
            {
                setColorDeselected( passengerButton1 );
            }

            if(currentStation.stationProperties.generateType1)
            {
                setColorSelected( passengerButton2 );
            }
            else
            {
                setColorDeselected( passengerButton2 );
            }

            if(currentStation.stationProperties.generateType2)
            {
                setColorSelected( passengerButton3 );
            }
            else
            {
                setColorDeselected( passengerButton3 );
            }

            if(currentStation.stationProperties.generateType3)
            {
                setColorSelected( passengerButton4 );
            }
            else
            {
                setColorDeselected( passengerButton4 );
            }

            //Force property setter to run
            currentStation.stationProperties = currentStation.stationProperties;
        }



        /// <summary>
        /// Only the alpha changes, so the button keeps its own tint.
        /// </summary>
        private void setColorDeselected( Button button )
        {
            Image image = button.GetComponent<Image>();
            Color c = image.color;
            c.a = disabledAlpha;
            image.color = c;
        }

        private void setColorSelected( Button button )
        {
            Image image = button.GetComponent<Image>();
            Color c = image.color;
            c.a = 1;
            image.color = c;
        }




        /// <summary>
        /// Runs when open activates the panel, so the darken overlay fades in each time the popup
        /// opens.
        /// </summary>
        void OnEnable()
        {
            if(darken != null)
            {
                darken.fadeIn();
            }
        }
    } //class
} //namespace
