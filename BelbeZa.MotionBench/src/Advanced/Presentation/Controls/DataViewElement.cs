/*
 * Shows one element of a device characteristic as a row with a name label, an editable value
 * control and a comment box. The constructor builds the value control through
 * CustomControlCreator, binds it to the characteristic's value, wires keys and the context menu,
 * and subscribes to device-state and characteristic events. Values flow from
 * Characteristic.ReadAll through ReadBinding into the control, and edits, arrow or operator keys
 * and history picks flow back through WriteBinding. The index setters and LoadFromXML go through
 * ChangeIndex, which rebuilds the binding and the history menu. SaveToXML and LoadFromXML persist
 * the row's settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using LORREVEX;
using LORREVEX.RT;
using LORREVEX.DB;

using LORREVEX.GUI.Controls;

using System.Reflection;
using System.Xml;

using BelbeZa.MotionBench.Infrastructure;
using NationalInstruments.UI;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Standard.Presentation.Controls.ValueControl;
using BelbeZa.MotionBench.Properties;

namespace BelbeZa.MotionBench.Advanced.Presentation.Controls
{
	public class DataViewElement : UserControl, IMCDValueFormat
	{
		/// <summary>
		/// ArrayElementsView is the mode the "Expand array" command asks the shell window to open.
		/// </summary>
		public enum ViewType { FullView, ArrayElementsView }

		/// <summary>
		/// Raised with this row as sender by RemoveFromWindow, which the "Remove from List" item
		/// calls.
		/// </summary>
		public event EventHandler OnRemove;
		public event EventHandler OnFitColumns;

		public Control ValueControl { get { return valueControl; } }
		public Label NameLabel { get { return lblName; } }
		public TextBox DescriptionTextBox { get { return tbDescription; } }
		/// <summary>
		/// Pushes the flag to the value control and keeps the menu check in step. It swaps only the
		/// PHYS and SERCOS formats with their UNITS variants, so turning units on under PHYS gives
		/// PHYSUNITS, and under REP nothing changes.
		/// </summary>
		public bool ShowUnits { get { return showUnits; } set { showUnits = value; ((IMCDValueFormat)ValueControl).ShowUnits = showUnits; if (tsmiUnits.Checked != value) tsmiUnits.Checked = value; if (showUnits) { if (LORREVEXFormatString == "PHYS") { LORREVEXFormatString = "PHYSUNITS"; } if (LORREVEXFormatString == "SERCOS") { LORREVEXFormatString = "SERCOSUNITS"; } } else { if (LORREVEXFormatString == "PHYSUNITS") { LORREVEXFormatString = "PHYS"; } if (LORREVEXFormatString == "SERCOSUNITS") { LORREVEXFormatString = "SERCOS"; } } } }
		/// <summary>
		/// The format is stored in the value control, not here. The history menu is rebuilt only
		/// when the string really changes, because its entries are text formatted with it.
		/// </summary>
		public string LORREVEXFormatString { get { return ((IMCDValueFormat)ValueControl).LORREVEXFormatString; } set { if (((IMCDValueFormat)ValueControl).LORREVEXFormatString != value) { ((IMCDValueFormat)ValueControl).LORREVEXFormatString = value; GenerateHistoryMenu(); } } }
		/// <summary>
		/// Read through the characteristic's device and database profile on every call; nothing is
		/// cached.
		/// </summary>
		public FieldBusType FieldBusType { get { return characteristic.rtDevice.dbDevice.ProfileFactory.FieldBusType; } }
		public bool ArrayView { get { return arrayView; } set { arrayView = value; } }

		public decimal ChangeIncrement { get { return changeIncrement; } set { changeIncrement = value; } }
		public decimal Multiplicant { get { return multiplicant; } set { multiplicant = value; } }
		public LORREVEX_RTCharacteristic Characteristic
		{
			get
			{
				return characteristic;
			}
			// Handlers are taken off the previous characteristic before the new one is hooked, so
			// a row never answers another characteristic's events. The value must not be null,
			// because its device and link are dereferenced at once.
			set
			{
				if (characteristic != null)
				{
					characteristic.OnUpdateBinding -= Characteristic_OnUpdateBinding;
					characteristic.rtDevice.rtLink.EventDeviceStateChanged -= SafeUpdateElement;

				}

				characteristic = value;

				characteristic.rtDevice.rtLink.EventDeviceStateChanged += SafeUpdateElement;
				characteristic.OnUpdateBinding += Characteristic_OnUpdateBinding;
			}
		}

		/// <summary>
		/// Each index setter ignores a value equal to the current one or outside 0..count-1. With
		/// NumX = 4, setting 4 or -1 does nothing, and setting 3 stores it and calls ChangeIndex to
		/// rebind.
		/// </summary>
		public int IndexX { get { return index.IndexX; } set { if (value == IndexX) return; if (value < Characteristic.NumX && value > -1) { index.IndexX = value; ChangeIndex(); } } }
		public int IndexY { get { return index.IndexY; } set { if (value == index.IndexY) return; if (value < Characteristic.NumY && value > -1) { index.IndexY = value; ChangeIndex(); } } }
		public int IndexZ { get { return index.IndexZ; } set { if (value == index.IndexZ) return; if (value < Characteristic.NumZ && value > -1) { index.IndexZ = value; ChangeIndex(); } } }
		public int Index4 { get { return index.Index4; } set { if (value == index.Index4) return; if (value < Characteristic.Num4 && value > -1) { index.Index4 = value; ChangeIndex(); } } }
		public int Index5 { get { return index.Index5; } set { if (value == index.Index5) return; if (value < Characteristic.Num5 && value > -1) { index.Index5 = value; ChangeIndex(); } } }

		/// <summary>
		/// Step used by the Up/Down and PageUp/PageDown keys (default 1). The multiplicant below is
		/// used by '*' and '/' (default 2).
		/// </summary>
		private decimal changeIncrement = decimal.One;
		private decimal multiplicant = new Decimal(2);

		public DataViewElement(LORREVEX_RTCharacteristic newChar, IDisplayTypeProvider displayTypeProvider)
		{
			InitializeComponent();

			// The characteristic is assigned before the index because the index is built from it,
			// and the value control is then created with index.Indices.
			Characteristic = newChar;
			index = new LORREVEX_index(newChar);

			Margin = new Padding(0);

			// The expand command only appears when the first dimension holds more than one
			// element.
			if (newChar.NumX > 1)
				tsmiExpandArray.Visible = true;
			else
				tsmiExpandArray.Visible = false;

			valueControl = CustomControlCreator.ValueControl(Characteristic,
					index.Indices, displayTypeProvider.DisplayType);
            // Uses reflection to switch the created control to editable: a ComboBox is enabled,
            // and any other control gets ReadOnly=false if it has that property.
            if (valueControl is ComboBox)
            {
                PropertyInfo pinfo = valueControl.GetType().GetProperty("Enabled");
                if (pinfo != null)
                    pinfo.SetValue(valueControl, true, null);
            }
            else
            {
                PropertyInfo pinfo = valueControl.GetType().GetProperty("ReadOnly");
                if (pinfo != null)
                    pinfo.SetValue(valueControl, false, null);
            }
            

			contextMenuStrip = new LORREVEX_FormatContextMenuStrip(this);

			// This assumes the format strip puts the Units item first and the Format item second.
			tsmiUnits = (ToolStripMenuItem)contextMenuStrip.Items[0];
			tsmiFormat = (ToolStripMenuItem)contextMenuStrip.Items[1];
			// The row's own items follow the format items (taken out of the designer's menu first).
			foreach (ToolStripItem item in new ToolStripItem[] { tsmiExpandArray, toolStripSeparator1, tsmiReset, tsmiValHistory, toolStripSeparator2, tsmiFitColumns, tsmiShowDatabaseObject, tsmiRemove })
			{ item.Owner.Items.Remove(item); contextMenuStrip.Items.Add(item); }

			// Takes the first binding the creator attached. ReadBinding and WriteBinding use it
			// until ChangeIndex replaces it.
			valueControlBinding = valueControl.DataBindings[0];

			ValueControl.Dock = DockStyle.Fill;
			// Column 1 of the layout table is left empty in the designer for this control.
			tableLayoutPanel1.Controls.Add(ValueControl, 1, 0);

			ValueControl.KeyPress += Enter_KeyPress;
			ValueControl.KeyPress += Operator_KeyPress;
			ValueControl.KeyDown += TbValue_KeyDown;
			ValueControl.KeyUp += TbValue_KeyUp;
			ValueControl.ContextMenuStrip = contextMenuStrip;
			ValueControl.Margin = new Padding(0);
			ValueControl.Width = MinValueWidth;
			ValueControl.TabIndex = 1;
			ValueControl.Show();

            LORREVEX_DBCharacteristic lorreVex_DBCharacteristic = Characteristic.dbCharacteristic;

			lblName.Text = NameWithIndex();
			lblName.ContextMenuStrip = contextMenuStrip;
			lblName.Width = MinNameWidth;
			lblName.MouseDown += C_MouseDown;

            // The comment box shows the database characteristic's Comment and stays disabled, so
            // it is display-only here.
            tbDescription.DataBindings.Add(new Binding("Text", lorreVex_DBCharacteristic, "Comment"));
            tbDescription.KeyPress += Enter_KeyPress;
			tbDescription.KeyPress += Operator_KeyPress;
			tbDescription.KeyDown += TbValue_KeyDown;
			tbDescription.ContextMenuStrip = contextMenuStrip;
			tbDescription.Enabled = false;

			// Focus on any child is forwarded through C_GotFocus so the row itself reports focus.
			foreach (Control c in tableLayoutPanel1.Controls)
				c.GotFocus += C_GotFocus;

			tsmiShowDatabaseObject.Click += ShowDatabaseObjectClick;
			tsmiReset.Click += ResetClick;
			tsmiRemove.Click += RemoveClick;
			tsmiFitColumns.Click += FitClick;

			tsmiPhys.CheckedChanged += TsmiPhys_CheckedChanged;
			tsmiSERCOS.CheckedChanged += TsmiSERCOS_CheckedChanged;
			tsmiExpandArray.Click += TsmiExpandArray_Click;

			// Without an initial value the history submenu is hidden. Otherwise it is built and
			// the control is seeded with that value for the current indices.
			if (Characteristic.InitialValue(index.Indices) == null)
				tsmiValHistory.Available = false;
			else
			{
				GenerateHistoryMenu();

				((IValueControl)ValueControl).SetInitialValue(
						Characteristic.InitialValue(index.Indices).Represented, index.Indices);
			}

			Characteristic.OnUpdateHistory += Characteristic_OnUpdateHistory;

			// The first refresh reads the device only if it is connected. Otherwise the control is
			// just marked invalid.
			SafeUpdateElement();
		}

		/// <summary>
		/// The 1-pixel border is offset by narrowing the name label one pixel, and Deselect widens
		/// it back. Calls must alternate or the label width drifts.
		/// </summary>
		public void Select()
		{
			BorderStyle = BorderStyle.FixedSingle;
			lblName.Width = lblName.Width - 1;
		}

		public void Deselect()
		{
			BorderStyle = BorderStyle.None;
			lblName.Width = lblName.Width + 1;
		}

		public void RemoveFromWindow()
		{
			if (OnRemove != null)
				OnRemove(this, new EventArgs());
		}

		/// <summary>
		/// Each edit command changes the control's value first and then writes the binding, which
		/// pushes the new value to the bound value object.
		/// </summary>
		public void ResetValue()
		{
			((IValueControl)ValueControl).ResetValue();
			WriteBinding();
		}

		public void IncreaseValue()
		{
			((IValueControl)ValueControl).IncreaseValue((double)changeIncrement);
			WriteBinding();
		}

		public void DecreaseValue()
		{
			((IValueControl)ValueControl).DecreaseValue((double)changeIncrement);
			WriteBinding();
		}

		public void MultiplyValue()
		{
			((IValueControl)ValueControl).MultiplyValue((double)multiplicant);
			WriteBinding();
		}

		public void DivideValue()
		{
			((IValueControl)ValueControl).DivideValue((double)multiplicant);
			WriteBinding();
		}

		/// <summary>
		/// Read errors are swallowed, so a failed refresh leaves the old text. WriteBinding lets
		/// exceptions through.
		/// </summary>
		public void ReadBinding()
		{
			try
			{
				valueControlBinding.ReadValue();
			}
			catch { }
		}

		public void WriteBinding()
		{
			valueControlBinding.WriteValue();
		}

		private void Characteristic_OnUpdateBinding(LORREVEX_RTCharacteristic o, EventArgs e)
		{
			ReadBinding();
		}

		/// <summary>
		/// The control is re-seeded only if it already holds an initial value for these indices.
		/// The history menu is rebuilt either way.
		/// </summary>
		private void Characteristic_OnUpdateHistory(LORREVEX_RTCharacteristic o, EventArgs e)
		{
			if (Characteristic.InitialValue(index.Indices) != null)
			{
				if (((IValueControl)ValueControl).InitialValueSet(index.Indices) == true)
				{
					((IValueControl)ValueControl).SetInitialValue(Characteristic.InitialValue(index.Indices).Represented, index.Indices);
				}

				GenerateHistoryMenu();
			}
		}

		//Focus control when you hit enter.
		private void Enter_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == (char)Keys.Return)
			{
				SendKeys.Send("{TAB}");
				e.Handled = true;
			}
		}

		/// <summary>
		/// '*' multiplies and '/' divides by the multiplicant. Marking the key handled keeps the
		/// character out of the text.
		/// </summary>
		private void Operator_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '*') MultiplyValue();
			else if (e.KeyChar == '/') DivideValue();
			else return;

			e.Handled = true;
		}

		/// <summary>
		/// KeyData is compared exactly, so Shift+Up or Ctrl+Down do not match. Keys.Next and
		/// Keys.Prior are PageDown and PageUp.
		/// </summary>
		private void TbValue_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Down || e.KeyData == Keys.Next)
			{
				DecreaseValue();
				e.Handled = true;
			}
			else if (e.KeyData == Keys.Up || e.KeyData == Keys.Prior)
			{
				IncreaseValue();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Clipboard shortcuts are carried out explicitly on text-box senders. For other control
		/// types the null-conditional call does nothing.
		/// </summary>
		private void TbValue_KeyUp(object sender, KeyEventArgs e)
		{
			switch (e.KeyData)
			{
				case Keys.Control | Keys.V: (sender as TextBox)?.Paste(); break;
				case Keys.Control | Keys.X: (sender as TextBox)?.Cut(); break;
				case Keys.Control | Keys.C: (sender as TextBox)?.Copy(); break;
			}
		}

		/// <summary>
		/// Reflection calls the protected OnGotFocus of this control, so parents see the row gain
		/// focus when a child does.
		/// </summary>
		private void C_GotFocus(Object sender, EventArgs e)
		{
			GetType().GetMethod("OnGotFocus", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, new Object[] { new EventArgs() });
		}

		/// <summary>
		/// Only the label is wired here. X is shifted by the label's position to map it into row
		/// coordinates, and Y is passed unchanged.
		/// </summary>
		private void C_MouseDown(object sender, MouseEventArgs e)
		{
			MethodInfo mi = GetType().GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
			MouseEventArgs t = new MouseEventArgs(e.Button, e.Clicks, e.X + ((Control)sender).Location.X, e.Y, e.Delta);
			mi.Invoke(this, new Object[] { t });
		}

		private void ResetClick(Object sender, EventArgs e)
		{
			ResetValue();
		}

		private void UnitsClick(Object sender, EventArgs e)
		{
			ShowUnits = !showUnits;
		}

		private void ShowDatabaseObjectClick(Object sender, EventArgs e)
		{
			LORREVEX_DB_UI_Utils.Show_DBObj_EditDialog_Modal(Characteristic.dbCharacteristic);
		}

		/// <summary>
		/// Units only apply to the Physical and SoE formats, matching the swaps in ShowUnits, so
		/// the Units item is enabled only while one of them is checked.
		/// </summary>
		private void TsmiPhys_CheckedChanged(object sender, EventArgs e)
		{
			tsmiUnits.Enabled = (tsmiSERCOS.Checked || tsmiPhys.Checked);
        }

		private void TsmiSERCOS_CheckedChanged(object sender, EventArgs e)
		{
			tsmiUnits.Enabled = (tsmiSERCOS.Checked || tsmiPhys.Checked);
        }

        /// <summary>
        /// The shell window is looked for three form levels up. If the row is not nested that deep,
        /// or the top form is another type, the click does nothing.
        /// </summary>
        private void TsmiExpandArray_Click(object sender, EventArgs e)
		{
			if (ParentForm != null && ParentForm.ParentForm != null)
			{
                BelbeZa.MotionBench.Common.Presentation.Views.ShellWindow shellWindow = ParentForm.ParentForm.ParentForm as BelbeZa.MotionBench.Common.Presentation.Views.ShellWindow;
                if (shellWindow != null)
				{
					shellWindow.AddArrayCharacteristicWindow(Characteristic.dbCharacteristic, ViewType.ArrayElementsView);
				}
			}
		}

		/// <summary>
		/// Gives radio-button behaviour: every entry in the Format submenu is unchecked, then the
		/// clicked one is checked and its format applied.
		/// </summary>
		private void FormatClick(Object sender, EventArgs e)
		{
			ToolStripMenuItem item = sender as ToolStripMenuItem;

			foreach (ToolStripMenuItem fItem in tsmiFormat.DropDownItems)
				fItem.Checked = false;

			item.Checked = true;

			switch (item.Name)
			{
				case "tsmiPhys": LORREVEXFormatString = "PHYS"; break;
				case "tsmiRep": LORREVEXFormatString = "REP"; break;
				case "tsmiRaw": LORREVEXFormatString = "RAW"; break;
				case "tsmiBin": LORREVEXFormatString = "BIN"; break;
				case "tsmiASCII": LORREVEXFormatString = "ASCII"; break;
				case "tsmiSERCOS": LORREVEXFormatString = "SERCOS"; break;
				// An item name outside these six throws.
				default: throw new Exception("Context Menu change format failed");
			}
		}

		private void RemoveClick(Object sender, EventArgs e)
		{
			RemoveFromWindow();
		}

		private void TsmiHistoryVal_Click(object sender, EventArgs e)
		{
			// The Tag holds the LORREVEX_Value captured when the menu was built. The value is written
			// to the drive at once.
			LORREVEX_Value v = ((ToolStripMenuItem)sender).Tag as LORREVEX_Value;
			((IValueControl)ValueControl).RepresentedVal = v.Represented;
			WriteBinding();
		}

		private void FitClick(object sender, EventArgs e)
		{
			if (OnFitColumns != null)
				OnFitColumns(this, new EventArgs());
		}


		/// <summary>
		/// Debug authority shows the profile display name for characteristics that have a profile
		/// parameter. The device name and index text are then added, so device "Drive1" and name
		/// "Speed" give "Drive1.Speed" followed by the index text.
		/// </summary>
		private String NameWithIndex()
		{
			String name;
			if (BelbeZa.MotionBench.Properties.Settings.Default.Authority != (int)UserAuthorityLevel.Debug)
			{
				name = Characteristic.Name;
			}
			else
			{
				if (Characteristic.dbCharacteristic.HasProfileParameter)
				{
					name = SercosInterfaceFormatter.DisplayName(Characteristic, true);
				}
				else
				{
					name = Characteristic.Name;
				}
			}

			name = String.Format("{0}.{1}", characteristic.rtDevice.Name, name);
			name += index.ToString();
			return name;
		}

		/// <summary>
		/// Without a connection the menu is left as it was. When connected, the initial value comes
		/// first, then a separator, then each history value. Each entry keeps its value in Tag for
		/// TsmiHistoryVal_Click.
		/// </summary>
		private void GenerateHistoryMenu()
		{
			if (IsConnected())
			{
				cmsValHistory.Items.Clear();

				tsmiValHistory.Available = true;

				ToolStripMenuItem cItem = new ToolStripMenuItem(
						Characteristic.InitialValue(index.Indices).ToString(LORREVEXFormatString, null));
				cItem.Tag = Characteristic.InitialValue(index.Indices);
				cItem.Click += TsmiHistoryVal_Click;
				cmsValHistory.Items.Add(cItem);
				cmsValHistory.Items.Add(new ToolStripSeparator());

				foreach (LORREVEX_Value v in Characteristic.History(index.Indices))
				{
					ToolStripMenuItem item = new ToolStripMenuItem(v.ToString(LORREVEXFormatString, null));
					item.Tag = v;
					item.Click += TsmiHistoryVal_Click;
					cmsValHistory.Items.Add(item);
				}
			}
		}

		/// <summary>
		/// False if the characteristic, its device or its link is missing, or if the link reports
		/// it is not connected.
		/// </summary>
		private Boolean IsConnected()
		{
			return !(Characteristic == null || Characteristic.rtDevice == null || Characteristic.rtDevice.rtLink == null || !Characteristic.rtDevice.rtLink.IsConnected);
		}

		private void SetResetAccess()
		{
			//reset if this characteristics value was set and accessible
			tsmiReset.Enabled = ((IValueControl)ValueControl).InitialValueSet(index.Indices);
		}

		/// <summary>
		/// This overload matches the link's device-state event. errorReport starts false here, so
		/// the loop runs once: the listed comms exceptions leave it through break, and other
		/// exceptions reach the outer catch without a dialog.
		/// </summary>
		private void SafeUpdateElement(LinkBase rtLink, Boolean isConnected)
		{
			Boolean errorReport = false;
			try
			{
				Boolean continueAttemps = true;
				while (continueAttemps)
				{
					if (errorReport == false)
						continueAttemps = false;
					try
					{
						UpdateElement(rtLink, isConnected);
						continueAttemps = false;
					}
					catch (LORREVEX_RTCommsNoResponseException)
					{
						if (errorReport == false)
						{
							break;
						}
						MessageBox.Show("Device appears to be disconnected, Disconnect device? (NYI)",
										"Update Element Error", MessageBoxButtons.YesNo);
						continueAttemps = false;
					}
					catch (LORREVEX_RTCommsRequestIgnoredException)
					{
						if (errorReport == false)
						{
							break;
						}
						if (MessageBox.Show("Device is unresponsive, resynch and try again?",
										"Update Element Error", MessageBoxButtons.YesNo) != DialogResult.Yes)
							continueAttemps = false;
					}
					catch (LORREVEX_RTCommsMessageLengthException)
					{
						if (errorReport == false)
						{
							break;
						}
						if (MessageBox.Show("Incorrect message received, resynch and try again?",
										"Update Element Error", MessageBoxButtons.YesNo) != DialogResult.Yes)
							continueAttemps = false;
					}

				}
			}
			catch
			{
				if (errorReport == true)
				{
					MessageBox.Show("An exception was encountered while reading values from drive",
									"Update Element Error");
				}
			}
		}

		/// <summary>
		/// Both public overloads take the connection state from IsConnected and pass no link.
		/// </summary>
		public void UpdateElement()
		{
			UpdateElement(null, IsConnected());
		}

		public void SafeUpdateElement()
		{
			SafeUpdateElement(null, IsConnected());
		}

		/// <summary>
		/// The binding is read after ReadAll and UpdateScaling. A CustomTextBox also rescales its
		/// own value. The initial value is seeded only the first time.
		/// </summary>
		private void UpdateElement(LinkBase rtLink, Boolean isConnected)
		{
			if (isConnected == true)
			{
				Characteristic.ReadAll();
				Characteristic.UpdateScaling();

                if (ValueControl.GetType() == typeof(CustomTextBox))
                {
                    (ValueControl as CustomTextBox).Val.UpdateScaling();
                }

                ReadBinding();

				//if ( initial value is not yet set )
				if (((IValueControl)ValueControl).InitialValueSet(index.Indices) == false)
				{
					((IValueControl)ValueControl).SetInitialValue(Characteristic.InitialValue(index.Indices).Represented, index.Indices);
				}
			}

			((IValueControl)ValueControl).Valid = isConnected;
			// The Valid flag is set even when disconnected, so the repaint shows the invalid
			// state.
			ValueControl.Invalidate();

			//reset if this characteristics value was set and accessible
			SetResetAccess();
		}

		/// <summary>
		/// Swaps the old binding for one on the cached value at the new indices. The shared field
		/// then points at it, so later ReadBinding and WriteBinding follow the new element.
		/// </summary>
		private void ChangeIndex()
		{
			lblName.Text = NameWithIndex();

			if (valueControlBinding != null)
			{
				ValueControl.DataBindings.Remove(valueControlBinding);
			}

			LORREVEX_Value tempCval = Characteristic.GetCachedValue(index.Indices);
			valueControlBinding = new Binding("RepresentedVal", tempCval, "Represented");
			valueControlBinding.Parse += CustomControlCreator.OnParse;
			ValueControl.DataBindings.Add(valueControlBinding);
			((IValueControl)ValueControl).CurrentIndices = index.Indices;
			GenerateHistoryMenu();
		}

		/// <summary>
		/// Writes child elements device (only when the characteristic has a device), name,
		/// change_increment, multiplicant, format, show_units and index. Decimals are written with
		/// the current culture, the same culture LoadFromXML parses with.
		/// </summary>
		public void SaveToXML(XmlNode itemNode)
		{
			XmlElement charElement;

			if (Characteristic.rtDevice != null)
			{
				charElement = itemNode.OwnerDocument.CreateElement("device");
				charElement.InnerText = Characteristic.rtDevice.Name;
				itemNode.AppendChild(charElement);
			}

			charElement = itemNode.OwnerDocument.CreateElement("name");
			charElement.InnerText = Characteristic.Name;
			itemNode.AppendChild(charElement);

			charElement = itemNode.OwnerDocument.CreateElement("change_increment");
			charElement.InnerText = ChangeIncrement.ToString();
			itemNode.AppendChild(charElement);

			charElement = itemNode.OwnerDocument.CreateElement("multiplicant");
			charElement.InnerText = Multiplicant.ToString();
			itemNode.AppendChild(charElement);

			charElement = itemNode.OwnerDocument.CreateElement("format");
			charElement.InnerText = LORREVEXFormatString.ToString();
			itemNode.AppendChild(charElement);

			charElement = itemNode.OwnerDocument.CreateElement("show_units");
			charElement.InnerText = ShowUnits.ToString();
			itemNode.AppendChild(charElement);

			charElement = itemNode.OwnerDocument.CreateElement("index");
			index.SaveToXML(charElement);
			itemNode.AppendChild(charElement);
		}

        /// <summary>
        /// Loads in the form element from data collection
        /// </summary>
        /// <param name="formElement">The form element.</param>
        public void LoadFromXML(XmlNode formElement)
        {
            // Each element is read in its own Exec.IgnoreExceptions call. A missing node makes
            // SelectSingleNode return null, so InnerText throws inside that call. ShowUnits goes
            // through its property, so it can also switch the format string.
            Exec.IgnoreExceptions(() => { ChangeIncrement = decimal.Parse(formElement.SelectSingleNode("change_increment").InnerText.Trim()); });
            Exec.IgnoreExceptions(() => { Multiplicant = decimal.Parse(formElement.SelectSingleNode("multiplicant").InnerText.Trim()); });
            Exec.IgnoreExceptions(() => { ShowUnits = bool.Parse(formElement.SelectSingleNode("show_units").InnerText.Trim()); });
            Exec.IgnoreExceptions(() => { index.LoadFromXML((XmlElement)formElement.SelectSingleNode("index")); });

            //  This needs to be here.  This has to be before the LORREVEXFormatString property is set or else the SelectFormat and ChangeIndex
            //  can be called mulltiple times (depending on the arrays) which can be slow and cause the messagebox to be called mulltiple times.
            ((LORREVEX_FormatContextMenuStrip)contextMenuStrip).SelectFormat(formElement.SelectSingleNode("format")?.InnerText.Trim());

            // Under ASCII the index is not rebound here.
            if (LORREVEXFormatString != "ASCII")
                ChangeIndex();
        }

        #region Designer generated code and member variables
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox tbDescription;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem tsmiReset;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem tsmiUnits;
		private System.Windows.Forms.ToolStripMenuItem tsmiFormat;
		private System.Windows.Forms.ContextMenuStrip cmsFormat;
		private System.Windows.Forms.ToolStripMenuItem tsmiPhys;
		private System.Windows.Forms.ToolStripMenuItem tsmiRep;
		private System.Windows.Forms.ToolStripMenuItem tsmiRaw;
		private System.Windows.Forms.ToolStripMenuItem tsmiASCII;
		private System.Windows.Forms.ToolStripMenuItem tsmiRemove;
		private System.Windows.Forms.ToolStripMenuItem tsmiShowDatabaseObject;
		private System.Windows.Forms.ToolStripMenuItem tsmiValHistory;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ContextMenuStrip cmsValHistory;
		private System.Windows.Forms.ToolStripMenuItem tsmiFitColumns;
		private System.Windows.Forms.ToolStripMenuItem tsmiBin;
		private System.Windows.Forms.ToolStripMenuItem tsmiExpandArray;
		private System.Windows.Forms.ToolStripMenuItem tsmiSERCOS;
		#endregion

		public const int MinValueWidth = 100;
		public const int MaxValueWidth = 150;
		public const int MinNameWidth = 100;
		public const int MinDescriptionWidth = 200;
		public const int MaxDescriptionWidth = 300;

		/// <summary>
		/// The characteristic this row shows. Its setter moves the event subscriptions.
		/// </summary>
		private LORREVEX_RTCharacteristic characteristic;

		private Control valueControl;

		private Boolean showUnits;

		/// <summary>
		/// The live binding between the value control and the cached value, replaced by
		/// ChangeIndex.
		/// </summary>
		private Binding valueControlBinding;

		/// <summary>
		/// The current element indices behind IndexX through Index5. They are saved as the "index"
		/// element.
		/// </summary>
		private LORREVEX_index index;

		private bool arrayView;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// Detaches from the link's device-state event so the link stops calling into a
			// disposed row. The null checks cover a device or link that was never set.
			if (disposing && characteristic != null && characteristic.rtDevice?.rtLink != null)
			{
				characteristic.rtDevice.rtLink.EventDeviceStateChanged -= SafeUpdateElement;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a five-column table with the name in column 0 and the comment box in column 4.
		/// Column 4 is the only percent column, so it takes the spare width. The format items sit
		/// in cmsFormat with Physical checked at start.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tbDescription = new System.Windows.Forms.TextBox();
			this.lblName = new System.Windows.Forms.Label();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tsmiUnits = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFormat = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiExpandArray = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiReset = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiValHistory = new System.Windows.Forms.ToolStripMenuItem();
			this.cmsValHistory = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiFitColumns = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiShowDatabaseObject = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRemove = new System.Windows.Forms.ToolStripMenuItem();
			this.cmsFormat = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tsmiPhys = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRep = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiRaw = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiBin = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiASCII = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiSERCOS = new System.Windows.Forms.ToolStripMenuItem();
			this.tableLayoutPanel1.SuspendLayout();
			this.contextMenuStrip.SuspendLayout();
			this.cmsFormat.SuspendLayout();
			this.SuspendLayout();
			//
			// tableLayoutPanel1
			//
			this.tableLayoutPanel1.ColumnCount = 5;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.tbDescription, 4, 0);
			this.tableLayoutPanel1.Controls.Add(this.lblName, 0, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(336, 30);
			this.tableLayoutPanel1.TabIndex = 0;
			//
			// tbDescription
			//
			this.tbDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.tbDescription.Location = new System.Drawing.Point(120, 0);
			this.tbDescription.Margin = new System.Windows.Forms.Padding(0);
			this.tbDescription.Name = "tbDescription";
			this.tbDescription.Size = new System.Drawing.Size(216, 20);
			this.tbDescription.TabIndex = 4;
			//
			// lblName
			//
			this.lblName.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblName.Location = new System.Drawing.Point(0, 5);
			this.lblName.Margin = new System.Windows.Forms.Padding(0);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(120, 20);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "label1";
			//
			// contextMenuStrip
			//
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiUnits,
            this.tsmiFormat,
            this.tsmiExpandArray,
            this.toolStripSeparator1,
            this.tsmiReset,
            this.tsmiValHistory,
            this.toolStripSeparator2,
            this.tsmiFitColumns,
            this.tsmiShowDatabaseObject,
            this.tsmiRemove});
			this.contextMenuStrip.Name = "contextMenuStrip1";
			this.contextMenuStrip.ShowCheckMargin = true;
			this.contextMenuStrip.ShowImageMargin = false;
			this.contextMenuStrip.Size = new System.Drawing.Size(193, 192);
			//
			// tsmiUnits
			//
			this.tsmiUnits.CheckOnClick = true;
			this.tsmiUnits.Name = "tsmiUnits";
			this.tsmiUnits.Size = new System.Drawing.Size(192, 22);
			this.tsmiUnits.Text = "Show Units";
			//
			// tsmiFormat
			//
			this.tsmiFormat.DropDown = this.cmsFormat;
			this.tsmiFormat.Name = "tsmiFormat";
			this.tsmiFormat.Size = new System.Drawing.Size(192, 22);
			this.tsmiFormat.Text = "Format";
			//
			// tsmiExpandArray
			//
			this.tsmiExpandArray.Name = "tsmiExpandArray";
			this.tsmiExpandArray.Size = new System.Drawing.Size(192, 22);
			this.tsmiExpandArray.Text = "Expand array";
			this.tsmiExpandArray.Visible = false;
			//
			// toolStripSeparator1
			//
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(189, 6);
			//
			// tsmiReset
			//
			this.tsmiReset.Name = "tsmiReset";
			this.tsmiReset.Size = new System.Drawing.Size(192, 22);
			this.tsmiReset.Text = "Reset Value";
			//
			// tsmiValHistory
			//
			this.tsmiValHistory.DropDown = this.cmsValHistory;
			this.tsmiValHistory.Name = "tsmiValHistory";
			this.tsmiValHistory.Size = new System.Drawing.Size(192, 22);
			this.tsmiValHistory.Text = "Previous Values";
			//
			// cmsValHistory
			//
			this.cmsValHistory.Name = "cmsValHistory";
			this.cmsValHistory.OwnerItem = this.tsmiValHistory;
			this.cmsValHistory.Size = new System.Drawing.Size(61, 4);
			//
			// toolStripSeparator2
			//
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(189, 6);
			//
			// tsmiFitColumns
			//
			this.tsmiFitColumns.Name = "tsmiFitColumns";
			this.tsmiFitColumns.Size = new System.Drawing.Size(192, 22);
			this.tsmiFitColumns.Text = "Fit Columns";
			//
			// tsmiShowDatabaseObject
			//
			this.tsmiShowDatabaseObject.Name = "tsmiShowDatabaseObject";
			this.tsmiShowDatabaseObject.Size = new System.Drawing.Size(192, 22);
			this.tsmiShowDatabaseObject.Text = "Show Database Object";
			//
			// tsmiRemove
			//
			this.tsmiRemove.Name = "tsmiRemove";
			this.tsmiRemove.Size = new System.Drawing.Size(192, 22);
			this.tsmiRemove.Text = "Remove from List";
			//
			// cmsFormat
			//
			this.cmsFormat.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiPhys,
            this.tsmiRep,
            this.tsmiRaw,
            this.tsmiBin,
            this.tsmiASCII,
            this.tsmiSERCOS});
			this.cmsFormat.Name = "cmsFormat";
			this.cmsFormat.ShowCheckMargin = true;
			this.cmsFormat.ShowImageMargin = false;
			this.cmsFormat.Size = new System.Drawing.Size(163, 136);
			//
			// tsmiPhys
			//
			this.tsmiPhys.Checked = true;
			this.tsmiPhys.CheckOnClick = true;
			this.tsmiPhys.CheckState = System.Windows.Forms.CheckState.Checked;
			this.tsmiPhys.Name = "tsmiPhys";
			this.tsmiPhys.Size = new System.Drawing.Size(162, 22);
			this.tsmiPhys.Text = "Physical";
			//
			// tsmiRep
			//
			this.tsmiRep.CheckOnClick = true;
			this.tsmiRep.Name = "tsmiRep";
			this.tsmiRep.Size = new System.Drawing.Size(162, 22);
			this.tsmiRep.Text = "Representational";
			//
			// tsmiRaw
			//
			this.tsmiRaw.CheckOnClick = true;
			this.tsmiRaw.Name = "tsmiRaw";
			this.tsmiRaw.Size = new System.Drawing.Size(162, 22);
			this.tsmiRaw.Text = "Raw";
			//
			// tsmiBin
			//
			this.tsmiBin.Name = "tsmiBin";
			this.tsmiBin.Size = new System.Drawing.Size(162, 22);
			this.tsmiBin.Text = "Binary";
			//
			// tsmiASCII
			//
			this.tsmiASCII.Name = "tsmiASCII";
			this.tsmiASCII.Size = new System.Drawing.Size(162, 22);
			this.tsmiASCII.Text = "ASCII";
			//
			// tsmiSERCOS
			//
			this.tsmiSERCOS.Name = "tsmiSERCOS";
			this.tsmiSERCOS.Size = new System.Drawing.Size(162, 22);
			this.tsmiSERCOS.Text = "SoE";
			//
			// DataViewElement
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "DataViewElement";
			this.Size = new System.Drawing.Size(336, 20);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.contextMenuStrip.ResumeLayout(false);
			this.cmsFormat.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
