/*
 * Inspector-configured source for a generic tooltip that holds the direction, alignment, tooltip
 * identifier, part types and client. It pushes them into a shared TPGenericTooltip fetched from
 * TooltipManager by identifier. Start picks a constant client if one is assigned and resolves the
 * tooltip. On pointer enter, DisplayTooltip uses SetTooltipContent to apply direction, alignment,
 * follow data, part types and client before calling Display. SetTooltipClient swaps the client at
 * runtime, refreshing the tooltip in place when it shows this displayer's client and hiding it
 * when the client becomes null.
 */
using System.Collections;
using System.Collections.Generic;
using CydaRex.UI.Tooltips.ConstantTooltipClients;
using CydaRex.UI.Tooltips.TooltipClassInterface;
using UnityEngine;
using UnityEngine.Serialization;

namespace CydaRex.UI.Tooltips
{
    /// <summary>
    /// Link between the tooltip display settings (e.g : direction, part types displayed) and the prefab itself.
    /// 
    /// </summary>
    public class TPGenericTooltipDisplayer : TooltipBaseDisplayer
    {
        /// <summary>
        /// Value from 0 to 1, passed to DirectedFollowElement.ChangeTooltipAlignment on each show.
        /// </summary>
        [SerializeField]
        [Range(0f, 1f)]
        [FormerlySerializedAs("floatAlignment")]
        private float tooltipAlignment = 0.5f;

        [SerializeField]
        private Direction displayDirection;

        [SerializeField]
        [FormerlySerializedAs("tootlipType")]
        private string tootlipIdentifier = "Normal";

        /// <summary>
        /// Used only when no tooltipPartTypesTemplate is assigned.
        /// </summary>
        [SerializeField]
        List<string> types = new List<string>();

        [SerializeField]
        private TooltipPartTypesTemplate tooltipPartTypesTemplate = null;

        /// <summary>
        /// Start checks this before constantTooltipClient, so it wins when both are set.
        /// </summary>
        [SerializeField]
        private TPScriptableConstantTooltipClient scriptableConstantTooltipClient = null;

        [SerializeField]
        [SerializeReference]
        private ConstantTooltipClient constantTooltipClient = null;

        protected override System.Type TooltipType => typeof(TPGenericTooltip);

        ITooltipClient currentTooltipClient;

        TPGenericTooltip tpGenericTooltip;

        public string TootlipIdentifier => tootlipIdentifier;
        public Direction DisplayDirection { get => displayDirection; set => displayDirection = value; }
        public float TooltipAlignment { get => tooltipAlignment; set => tooltipAlignment = value; }        
        /// <summary>
        /// Template types take precedence over the local list, the same choice SetTooltipContent
        /// makes when it sends types to the tooltip.
        /// </summary>
        public List<string> PartTypes => tooltipPartTypesTemplate?.Types ?? types;


        #region Methods

        /// <summary>
        /// Only stores the direction; it reaches the tooltip on the next SetTooltipContent.
        /// </summary>
        public void ChangeDirection(Direction newDirection)
        {
            displayDirection = newDirection;
        }

        /// <summary>
        /// Set the tooltip client to the one given in parameter.
        /// If the tooltip is already displaying new informations are filled (if canDisplay is true)
        /// If the client is null and the tooltip being displaying, it will be hidden
        /// </summary>
        public void SetTooltipClient(ITooltipClient tooltipClient, bool canDisplayTooltip = true)
        {
            // Setting the same client again does nothing, not even a refresh.
            if (currentTooltipClient == tooltipClient)
                return;

            // The tooltip is refreshed in place only when it is visible and its current client has
            // the same hash code as this displayer's previous client. Example: with client A shown
            // and new client B given, content is rebuilt with B and Display is called again.
            bool showTooltip = canDisplayTooltip &&
                                tpGenericTooltip != null &&
                                tpGenericTooltip.Displayed &&
                                currentTooltipClient != null &&
                                tpGenericTooltip.CurrentClient != null &&
                                tpGenericTooltip.CurrentClient.GetHashCode() == currentTooltipClient.GetHashCode();


            currentTooltipClient = tooltipClient;

            if (showTooltip)
            {
                SetTooltipContent(tpGenericTooltip);
                tpGenericTooltip.Display();
            }

            // A null client while the tooltip is displayed hides it.
            if (tpGenericTooltip != null && tpGenericTooltip.Displayed && currentTooltipClient == null)
            {
                tpGenericTooltip.Hide();
            }
        }
        #endregion

        #region Overrides


        /// <summary>
        /// Pointer enter shows nothing until a client is set and that client reports it can
        /// display.
        /// </summary>
        protected override bool CanDisplayTooltip() => currentTooltipClient != null && currentTooltipClient.CanDisplayTooltip();

        protected override void DisplayTooltip(bool display)
        {
            // Enter and exit are ignored until a tooltip has been resolved.
            if (tpGenericTooltip == null)
            {
                return;
            }

            if (display)
            {
                SetTooltipContent(tpGenericTooltip);
                tpGenericTooltip.Display();
            }
            else
            {
                tpGenericTooltip.Hide();
            }
        }

        protected override void SetTooltipContent(TooltipBase tooltip)
        {
            // A null argument falls back to the stored tooltip, fetching it from TooltipManager if
            // none is stored yet. A non-null argument must be a TPGenericTooltip, or the cast
            // throws.
            if (tooltip == null)
            {
                if (tpGenericTooltip is null)
                {
                    tpGenericTooltip = TooltipManager.Instance.GetTooltip(tootlipIdentifier);
                }
            }
            else
            {
                tpGenericTooltip = (TPGenericTooltip)tooltip;
            }
            
            // Direction and alignment are applied before the follow data and client are set, so
            // both are in place when the parts refresh in SetTooltipClient.
            tpGenericTooltip.DirectedFollowElement?.ChangeDirection(displayDirection);
            tpGenericTooltip.DirectedFollowElement?.ChangeTooltipAlignment(tooltipAlignment);

            base.SetTooltipContent(tpGenericTooltip);


            tpGenericTooltip.SetTooltipClient(tooltipPartTypesTemplate != null ?
                tooltipPartTypesTemplate.Types : 
                types, 
                currentTooltipClient);
        }

        #endregion

        #region Odin Methods

        /// <summary>
        /// Helpers in the Odin region that forward to TooltipManager.
        /// </summary>
        IEnumerable GetPartTypes() => TooltipManager.Instance.GetPartTypes();
        List<string> GetTooltipTypes() => TooltipManager.Instance.GetTooltipTypes();
        #endregion

        #region Unity Messages
        void Start()
        {
            // A scriptable constant client takes priority; the inline one gets Init only after it
            // has been set as the client.
            if (scriptableConstantTooltipClient != null)
            {
                SetTooltipClient(scriptableConstantTooltipClient);
            }
            else if(constantTooltipClient != null)
            {
                SetTooltipClient(constantTooltipClient);
                constantTooltipClient.Init();
            }


            // Resolves the shared tooltip by identifier if nothing has set it yet, so enter and
            // exit have one to act on.
            if (tpGenericTooltip is null)
            {
                tpGenericTooltip = TooltipManager.Instance.GetTooltip(tootlipIdentifier);
            }
        }
        #endregion

        #region Odin Inpsector
        /// <summary>
        /// Label naming the axis the alignment slides along for the current direction, matching the
        /// axis GetAlignmentOffset uses.
        /// </summary>
        string GetAlignmentLabel()
        {
            switch (displayDirection)
            {
                case Direction.Top:
                case Direction.Bottom:
                    return "Tooltip Alignment : Left <-> Right";
                case Direction.Left:
                case Direction.Right:
                    return "Tooltip Alignment : Bottom <-> Top";
                case Direction.None:
                default:
                    return "No alignment.";
            }
        }
        #endregion
    }

}
