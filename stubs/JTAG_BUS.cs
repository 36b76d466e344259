// Stand-in for the JTAG_BUS_CONTROL assembly's chain control, which can't be had: a UserControl
// listing the JTAG chain, one row per device (id, IR length, DR length), the active device checked.
// Checking another row asks for it to become the active device.
using System;
using System.Windows.Forms;

namespace JTAG_BUS_CONTROL
{
    public class JTAG_BUS : UserControl
    {
        private readonly ListView list = new ListView();
        private bool fUpdating;

        public string[] Ids { get; private set; }
        public ushort[] IrLengths { get; private set; }
        public ushort[] DrLengths { get; private set; }
        public int ActiveDevice { get; private set; }

        /// <summary>Raised with the index of the row the user checked.</summary>
        public event Action<int> ActiveDeviceSelected;

        public JTAG_BUS()
        {
            list.Dock = DockStyle.Fill;
            list.View = View.Details;
            list.CheckBoxes = true;
            list.FullRowSelect = true;
            foreach (string column in new[] { "Device", "ID", "IR", "DR" })
                list.Columns.Add(column, column == "ID" ? 100 : 55);
            list.ItemChecked += List_ItemChecked;
            Controls.Add(list);
            SetChain(new string[0], new ushort[0], new ushort[0], 0);
        }

        public void SetChain(string[] ids, ushort[] ir, ushort[] dr, int activeDevice)
        {
            Ids = ids;
            IrLengths = ir;
            DrLengths = dr;
            ActiveDevice = activeDevice;
            fUpdating = true;
            list.Items.Clear();
            for (int i = 0; i < ids.Length; i++)
            {
                ListViewItem item = new ListViewItem(new[] { i.ToString(), ids[i], ir[i].ToString(), dr[i].ToString() });
                item.Checked = (i == activeDevice);
                list.Items.Add(item);
            }
            fUpdating = false;
        }

        private void List_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (fUpdating)
                return;
            if (e.Item.Checked && e.Item.Index != ActiveDevice && ActiveDeviceSelected != null)
                ActiveDeviceSelected(e.Item.Index);
            // Shows what the owner made of it: the new active device, or the old one again.
            BeginInvoke(new MethodInvoker(delegate { SetChain(Ids, IrLengths, DrLengths, ActiveDevice); }));
        }
    }
}
