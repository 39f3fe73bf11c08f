using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace CalvoVel
{
    /// <summary>
    /// Customs prompt of the Endicia engine: the contents of one package (Qty, Description,
    /// Weight, Value, Origin, "HS Code"), the contents type, the ITN or exemption and the signer.
    /// OK hands the edited values back to the engine; Cancel keeps the ones it had.
    /// </summary>
    public partial class FormEndiciaCustoms : Form
    {
        private DataTable contents;

        public FormEndiciaCustoms()
        {
            InitializeComponent();
            comboBoxContentsType.Items.AddRange(new object[] { "Documents", "Gift", "Merchandise", "Other", "ReturnedGoods", "Sample", "HumanitarianDonation", "DangerousGoods" });
            ClearAll();
        }

        public string WindowTitle
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>
        /// The customs items shown in the grid, one row per item; every column holds text.
        /// </summary>
        public DataTable Contents
        {
            get { return contents; }
            set
            {
                contents = value;
                CustomsItems.DataSource = contents;
            }
        }

        /// <summary>
        /// One of the contents types, or the explanation of other contents.
        /// </summary>
        public string ContentsType
        {
            get { return comboBoxContentsType.Text; }
            set { comboBoxContentsType.Text = value ?? ""; }
        }

        public string ItnOrExemption
        {
            get { return textBoxItn.Text; }
            set { textBoxItn.Text = value ?? ""; }
        }

        public string Signer
        {
            get { return textBoxSigner.Text; }
            set { textBoxSigner.Text = value ?? ""; }
        }

        /// <summary>
        /// Empties the dialog: a new contents table with no rows and blank fields.
        /// </summary>
        public void ClearAll()
        {
            DataTable table = new DataTable("Contents");
            foreach (string column in new string[] { "Qty", "Description", "Weight", "Value", "Origin", "HS Code" })
                table.Columns.Add(column, typeof(string));
            Contents = table;
            ContentsType = "";
            ItnOrExemption = "";
            Signer = "";
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // A cell still being edited is committed, so Contents holds what the grid shows; a row
            // left empty (the grid's new row) is no item.
            CustomsItems.EndEdit();
            BindingContext[contents].EndCurrentEdit();
            foreach (DataRow row in contents.Select().Where(R => R.ItemArray.All(V => string.IsNullOrEmpty(V as string))))
                contents.Rows.Remove(row);
        }
    }
}
