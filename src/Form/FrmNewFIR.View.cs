using System;
using System.Collections.Generic;
using System.Linq;

namespace WpfApp.Form
{
    /// <summary>FrmNewFIR's fields, handed the elements of its view; its FIR lists; Update and ResizeFir.</summary>
    public partial class FrmNewFIR
    {
        /// <summary>Once the view is loaded, fills the fields the code declares and the FIR lists from it.</summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            frm = this;
            svMain = _svMain; myFIR = _myFIR; myGrid = _myGrid; rowFIR = _rowFIR; msvBtn = _msvBtn;
            leftFir0 = _leftFir0; leftFir1 = _leftFir1; leftFir2 = _leftFir2; leftFir3 = _leftFir3;
            leftFir4 = _leftFir4; leftFir5 = _leftFir5; leftFir6 = _leftFir6; leftFir7 = _leftFir7;
            ctrlFir0 = _ctrlFir0; ctrlFir1 = _ctrlFir1; ctrlFir2 = _ctrlFir2; ctrlFir3 = _ctrlFir3;
            ctrlFir4 = _ctrlFir4; ctrlFir5 = _ctrlFir5; ctrlFir6 = _ctrlFir6; ctrlFir7 = _ctrlFir7;
            btn72dB = _btn72dB; btnDesign = _btnDesign; btn144dB = _btn144dB; btnMagnitude = _btnMagnitude; btnPhase = _btnPhase;
            btnShowCh1 = _btnShowCh1; btnShowCh2 = _btnShowCh2; btnShowCh3 = _btnShowCh3; btnShowCh4 = _btnShowCh4;
            btnShowCh5 = _btnShowCh5; btnShowCh6 = _btnShowCh6; btnShowCh7 = _btnShowCh7; btnShowCh8 = _btnShowCh8;

            // The channel list, the editors and the show buttons, in channel order.
            LeftFirList = new List<Control.LeftFirControl> { leftFir0, leftFir1, leftFir2, leftFir3, leftFir4, leftFir5, leftFir6, leftFir7 };
            NewFirList = new List<Control.NewFirControl> { ctrlFir0, ctrlFir1, ctrlFir2, ctrlFir3, ctrlFir4, ctrlFir5, ctrlFir6, ctrlFir7 };
            ShowBtnList = new List<Control.SelectableButton> { btnShowCh1, btnShowCh2, btnShowCh3, btnShowCh4, btnShowCh5, btnShowCh6, btnShowCh7, btnShowCh8 };
            LeftFirMap = LeftFirList.Select((c, i) => new { c, i }).ToDictionary(x => "leftFir" + x.i, x => x.c);
            NewFirMap = NewFirList.Select((c, i) => new { c, i }).ToDictionary(x => "ctrlFir" + x.i, x => x.c);
            ShowBtnMap = ShowBtnList.Select((c, i) => new { c, i }).ToDictionary(x => "btnShowCh" + (x.i + 1), x => x.c);
        }

        /// <summary>Shows the page for the current device: the FIRs' ids and files, then the buttons' state.</summary>
        public void Update()
        {
            ResetList();
            ResetButton();
        }

        /// <summary>Lays the FIR rows out again for the panel's height.</summary>
        private void ResizeFir()
        {
            myFIR_RenderSizeChanged();
        }
    }
}
