using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using NationalInstruments.UI.WindowsForms;

namespace BelbeZa.MotionBench.Standard.Domain
{
	public class EnumParameterCellEditor : ComboBox
	{
		public EnumParameterCellEditor(DeviceParameter deviceParameter)
		{
			// the cell accepts only listed values, never free text
			DropDownStyle = ComboBoxStyle.DropDownList;

			// we need to be able to get back to the key of the value
			ValueMember = "Key";

			var items = new System.Collections.ArrayList();

			// the enum values can be sparse between various drive models
			// this means we need to consider the indices when inserting items
			int selectedIndex = -1;
			int index = 0;


			foreach (var enumValue in deviceParameter.EnumValues.Values)
			{
				BrightIdeasSoftware.ComboBoxItem comboBoxItem = new BrightIdeasSoftware.ComboBoxItem(enumValue, enumValue.ToString());
				items.Add(comboBoxItem);

				string currentValue = string.Empty;
				if (deviceParameter.Value != null)
				{
					currentValue = deviceParameter.Value.ToString();
				}
				else
				{
					currentValue = deviceParameter.DefaultValue.ToString();
				}

				// matching is by display text, so if several values share a text the last one is
				// selected
				if (currentValue.Equals(enumValue.ToString()))
				{
					selectedIndex = index;
				}

				index++;
			}

			Items.AddRange(items.ToArray());
			// with no match, or no enum values, the editor opens with nothing selected
			if ((Items.Count > 0) && (selectedIndex != -1))
			{
				SelectedIndex = selectedIndex;
			}			
		}
	}
}
