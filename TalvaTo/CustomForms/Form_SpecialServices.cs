/*
 * Shows the special services that can apply to a shipment and edits the shipment XML when one is
 * chosen. On first display it reads ss definitions from Services or an embedded resource and adds
 * a row for each shipment-level service. For each PACKAGE in Shipment it adds a header row
 * followed by that package's group services. Choosing a row runs its definition's actions against
 * Shipment, then refreshes the content and marker columns of related rows from their display
 * rules.
 */
using System;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace TalvaTo.CustomForms
{
    public partial class Form_SpecialServices : Form, Forms.IFormSpecialServices
    {
        /// <summary>
        /// This marker goes in the symbol column when a passing display rule has tag children;
        /// those subitems get a WingDings font when the rows are built.
        /// </summary>
        const string TAG = "\u25CF";

        private XElement _Services;
        public XElement Services { get; set; } = null;
        public XElement Shipment { get; set; } = null;
        bool Loaded = false;
        private List<int> ColWidths = new List<int>() { };
        /// <summary>
        /// These are scratch slots shared by the refresh and action code. UpdateSpecialService
        /// calls listView_Refresh only after its action loop, because both overwrite tmp[0] and
        /// tmp[1].
        /// </summary>
        private TempVars[] tmp = new TempVars[10];
        private int[] iTmp = new int[10];
        private string[] sTmp = new string[10];
        private KeyValuePair<int, bool> Previous = new KeyValuePair<int, bool>();
        private Icon _FormIcon = null;
        public Icon FormIcon
        {
            get
            {
                return _FormIcon;
            }
            set
            {
                _FormIcon = value;
                this.Icon = _FormIcon;
            }
        }

        private Keys _ServiceToggleKey = Keys.F4;
        public Keys ServiceToggleKey { get { return _ServiceToggleKey; } set { _ServiceToggleKey = value; } }


        /// <summary>
        /// One text prompt form is created along with this form and reused for every text-prompt
        /// action, keyed by that action's element name.
        /// </summary>
        private Dictionary<string, object> subForms = new Dictionary<string, object>
        {
            {"text-prompt", Forms.CreateFormSpecialServiceTextPrompt() }
        };

        public Form_SpecialServices()
        {
            InitializeComponent();
        }

        private void Form_CsSpecialServices_Load(object sender, EventArgs e)
        {
            // The heavy loading waits until Shown. Here the list is disabled and the loading label
            // is painted at once, so it stays visible while Shown works.
            listView1.Enabled = false;
            label1.Text = "Loading services...";
            label1.Enabled = true;
            label1.Visible = true;
            label1.Refresh();
        }

        private void Form_CsSpecialServices_Shown(object sender, EventArgs e)
        {
            listView1.Items.Clear();
            label1.Refresh();

            listView1.ShowItemToolTips = true;

            // Without a shipment an empty SHIPMENT root is used, so no package rows appear and
            // actions create their nodes under it.
            if (Shipment == null) Shipment = new XElement("SHIPMENT");

            // Services defaults to an embedded resource named from the first namespace segment,
            // e.g. "TalvaTo.Resources.ss.xml" for this namespace.
            if (Services == null)
            {
                // Get embedded service xml
                using (var stream = Resources.GetManifestResourceStream_CaseInsensitive(Assembly.GetExecutingAssembly(), String.Format("{0}.Resources.ss.xml", this.GetType().Namespace.Split('.')[0])))
                {
                    Services = XElement.Load(stream);
                }
            }

            // Build List View schedules
            foreach (XElement e0 in Services.Elements("ss").Where(X => X.ReadXPath("./@per", "shipment").Equals("shipment")).ToList())
            {
                Console.WriteLine(e0.GetElementValueOrDefault("name"));

                // Rows are made only for ss elements whose per attribute reads as shipment.
                // Because "shipment" is also the fallback passed in, a definition without per
                // lands here too.
                ListViewItem i = new ListViewItem();
                i.Text = e0.GetElementValueOrDefault("name");
                // The tag is a detached copy of the definition with its child nodes removed, so
                // only the attributes are kept; GetSSElement later finds the full definition in
                // Services by id.
                tmp[0].Xml = XElement.Parse(e0.ToString());
                tmp[0].Xml.RemoveNodes();
                i.Tag = tmp[0].Xml;
                Console.WriteLine($"{tmp[0].Xml}");
                i.ToolTipText = e0.GetElementValueOrDefault("tooltip", i.Text); // if no tooltip default with item text
                i.SubItems.Add(""); // Contents
                i.SubItems.Add("", i.ForeColor, i.BackColor, new Font("WingDings", i.Font.Size)); // Symbol
                listView1.Items.Add(i);
            }


            // Add package groups seperator, and package specific special service eleements
            tmp[0].Int = 0;

            // Each PACKAGE descendant becomes a group numbered from 1 in document order, and that
            // count becomes the pkg_group value of the group's rows.
            foreach (XElement e0 in Shipment.Descendants("PACKAGE"))
            {
                tmp[0].Int++;
                ListViewItem i = new ListViewItem();
                // This header row has no tag, so refresh skips it and selecting it runs nothing.
                // For example, a second package with QUANTITY 3 reads as Package Group 2 with 3
                // pkg(s), and a missing QUANTITY shows 1.
                i.Text = $"{tmp[0].Int}: " + ("".PadRight(2, '\u25AC')) + $" Package Group {tmp[0].Int} " + ("".PadRight(2, '\u25AC')) + $" {e0.GetElementValueOrDefault("QUANTITY", "1")} pkg(s) " + ("".PadRight(2, '\u25AC'));
                listView1.Items.Add(i);
                foreach (XElement e1 in Services.Elements("ss").Where(X => X.ReadXPath("./@per", "shipment").Equals("pkg_group")).ToList())
                {
                    Console.WriteLine(e1.GetElementValueOrDefault("name"));

                    ListViewItem i0 = new ListViewItem();
                    i0.Text = e1.GetElementValueOrDefault("name");
                    tmp[0].Xml = XElement.Parse(e1.ToString());
                    tmp[0].Xml.RemoveNodes();
                    // The pkg_group attribute ties this copy to its package and is what replaces
                    // {pkg_group} in condition, display and action paths.
                    tmp[0].Xml.Add(new XAttribute("pkg_group", tmp[0].Int));
                    i0.Tag = tmp[0].Xml;
                    i0.SubItems.Add(""); // Contents
                    i0.SubItems.Add("", i0.ForeColor, i0.BackColor, new Font("WingDings", i0.Font.Size)); // Symbol
                    listView1.Items.Add(i0);
                }
            }

            listView1_ColumnSizes();

            listView_Refresh();

            listView1.Enabled = true;
            label1.Visible = false;
            Loaded = true;
            listView1.Focus();
            Focus();
        }

        private void listView1_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            ListView LV = (ListView)sender;
            e.NewWidth = LV.Columns[e.ColumnIndex].Width;
            e.Cancel = true;
        }

        private void listView1_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            if (!Loaded) return;
            ListView LV = (ListView)sender;
            LV.Columns[e.ColumnIndex].Width = ColWidths[e.ColumnIndex];
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void listView1_DoubleClick(object sender, EventArgs e)
        {

        }

        private void button1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            this.Close();
        }


        private void listView1_SizeChanged(object sender, EventArgs e)
        {
            listView1_ColumnSizes();
        }

        /// <summary>
        /// The symbol column is fixed at 28 pixels and the rest is split 70/30. For example, a
        /// 480-pixel client area leaves 452, which gives 316 and 135, since truncation drops a
        /// pixel. The method runs again on every resize.
        /// </summary>
        private void listView1_ColumnSizes()
        {
            int cWidth = listView1.ClientRectangle.Width;

            listView1.Columns[2].Width = 28;
            cWidth -= 28;
            listView1.Columns[0].Width = (int)(cWidth * 0.7);
            listView1.Columns[1].Width = (int)(cWidth * 0.3);
        }

        private void listView1_SelectedIndexChanged_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Gets the special service definition whose id matches the list view item tag.
        /// </summary>
        /// <param name="XSpecSvcs"></param>
        /// <param name="ListViewItemTag"></param>
        /// <returns></returns>
        private XElement GetSSElement(XElement XSpecSvcs, Object ListViewItemTag)
        {
            Console.WriteLine(ListViewItemTag);
            // Returns the first child of XSpecSvcs whose id attribute equals the tag's id, or null
            // if none matches; every child and the tag are expected to carry an id.
            XElement result = XSpecSvcs.Elements().Where(X => X.Attribute("id").Value.Equals(((XElement)ListViewItemTag).Attribute("id").Value)).FirstOrDefault();
            return result;
        }

        /// <summary>
        /// Rebuilds the content and marker columns of tagged rows from each definition's displays.
        /// When SSAttribute is given, only rows whose definition has an attribute with the same
        /// name and value are redone. For example, group="x" redoes every row in that group.
        /// </summary>
        private void listView_Refresh(XAttribute SSAttribute = null)
        {
            Console.WriteLine("Refresh items...");
            foreach (ListViewItem i in listView1.Items)
            {
                
                Console.WriteLine(i.Text);
                if (i.Tag == null) continue;

                XElement xml0 = GetSSElement(Services, i.Tag);
                if (SSAttribute != null)
                {
                    if (!xml0.ReadXPath($"./@{SSAttribute.Name}", "").Equals(SSAttribute.Value))
                    {
                        continue;
                    }
                }

                String ss_content;

                Console.WriteLine(Shipment);
                // Displays are applied in order, so when several pass, the later one's text and
                // marker overwrite the earlier ones. A display that fails its conditions leaves
                // the columns as they were.
                foreach (XElement e0 in xml0.Elements("displays").Elements("display"))
                {
                    Console.WriteLine(e0);

                    // Test if we should display this thing?
                    tmp[0].Bool = true;
                    // A display passes only when each non-empty condition, after {pkg_group} is
                    // filled in, selects an element in Shipment; a path that selects nothing or
                    // throws fails it.
                    foreach (XElement e1 in e0.Elements("condition"))
                    {
                        Console.WriteLine(e1);
                        if (!StringTools.NullOrEmpty(e1.Value))
                        {
                            tmp[0].Str = XPathFillIn(e1.Value, (XElement)i.Tag);
                            tmp[0].Xml = null;
                            try
                            {
                                tmp[0].Xml = Shipment.XPathSelectElement(tmp[0].Str);
                            }
                            catch { }
                            if (tmp[0].Xml == null)
                            {
                                Console.WriteLine("No [{0}], skip...", tmp[0].Str);
                                tmp[0].Bool = false;
                                break;
                            }
                        }
                    }

                    // Test if it has conditions
                    if (!tmp[0].Bool) continue;

                    // This bit of text to display
                    ss_content = null;

                    // FIXED shows the value text as it is. XPATH fills in {pkg_group}, then reads
                    // that path from Shipment with an empty fallback. Other types leave ss_content
                    // null, so column 1 is left untouched.
                    switch (e0.ReadXPath("type", "").ToUpper())
                    {
                        case "FIXED":
                            ss_content = e0.ReadXPath("value", "");
                            break;
                        case "XPATH":
                            ss_content = XPathFillIn(e0.ReadXPath("value", "") , (XElement)i.Tag);
                            ss_content = Shipment.ReadXPath(ss_content, "");
                            break;
                    }

                    Console.WriteLine($"-->{ss_content}");


                    if (ss_content != null)
                    {
                        // The format is type:argument, and only decimal is handled. For example,
                        // decimal:N2 shows 12.5 as 12.50, and text that does not parse is
                        // formatted as 0. Other types show the text unchanged.
                        string format = e0.ReadXPath("format", "");
                        if (!StringTools.NullOrEmpty(format))
                        {
                            tmp[1].Obj = format.Split(':').ToList();
                            string fmt_type = ((List<string>)tmp[1].Obj)[0];
                            string fmt_val = "";
                            if (((List<string>)tmp[1].Obj).Count > 1) fmt_val = ((List<string>)tmp[1].Obj)[1];
                            switch (fmt_type.ToLower())
                            {
                                case "decimal":
                                    tmp[0].Dec = 0M;
                                    decimal.TryParse(ss_content, out tmp[0].Dec);
                                    ss_content = tmp[0].Dec.ToString(fmt_val);
                                    break;
                            }
                        }

                        Console.WriteLine("Show \"{0}\"",ss_content);

                        i.SubItems[1].Text = ss_content;
                    }

                    // Each passing display sets or clears the marker, depending on whether it has
                    // any tag children.
                    int tagCount = e0.Elements("tag").Count();
                    if (tagCount > 0)
                    {
                        i.SubItems[2].Text = TAG;
                    }
                    else i.SubItems[2].Text = "";

                    Console.WriteLine(i.SubItems[1].Tag);
                }
            }
        }


        /// <summary>
        /// Get or create the XElement from XPath string.
        /// </summary>
        /// <param name="XPath"></param>
        /// <returns></returns>
        public XElement SelectOrCreateByXpath(XElement XShipment, string XPath , XElement XSS = null)
        {
            // Make the path a context node path
            XElement result = null;

            // XShipment is the SHIPMENT element itself, so an absolute path is made relative to
            // it; for example, /SHIPMENT/PACKAGE[1]/COD becomes ./PACKAGE[1]/COD.
            if (XPath.StartsWith("/SHIPMENT/")) XPath = XPath.ReplaceFirst("/SHIPMENT/", "./");

            Console.WriteLine(XPath);

            // A {pkg_group} token needs an XSS with a pkg_group attribute. The recursive call
            // below passes no XSS because the token has already been replaced.
            if (XPath.Contains("{pkg_group}")) XPath = XPath.Replace("{pkg_group}", XSS.Attribute("pkg_group").Value);

            result = XShipment.XPathSelectElement(XPath);

            // When nothing matches, the path is cut at its last slash, the parent is found or
            // created recursively, an element named by the last segment is added, and the path is
            // selected again. For example, ./PACKAGE[1]/COD/AMOUNT with no COD creates COD and
            // then AMOUNT, and the recursion ends at ".", which selects XShipment. The last
            // segment must be a plain element name.
            if (result == null)
            {
                // Get node descriptors
                string pXPath = XPath.Substring(0, XPath.LastIndexOf('/'));
                string lNode = XPath.Substring(XPath.LastIndexOf('/') + 1);
                Console.WriteLine(pXPath);
                Console.WriteLine(lNode);
                XElement pNode = SelectOrCreateByXpath(XShipment, pXPath);
                pNode.Add(new XElement(lNode));
                result = XShipment.XPathSelectElement(XPath);
            }

            Console.WriteLine(result);

            return result;
        }

        public string XPathFillIn(string XPath, XElement XData)
        {
            // Fills in the pkg_group attribute of XData; for example, PACKAGE[{pkg_group}] with
            // pkg_group 2 becomes PACKAGE[2]. Shipment-level tags lack that attribute and get the
            // empty fallback.
            if (XPath.Contains("{pkg_group}")) XPath = XPath.Replace("{pkg_group}", XData.ReadXPath("./@pkg_group", ""));

            return XPath;
        }

        private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ListViewItem i = listView1.SelectedItems[0];
            UpdateSpecialService(i);
        }

        private void listView1_KeyUp(object sender, KeyEventArgs e)
        {
            Console.WriteLine("KeyUp: {0}, {1}", e.KeyCode, e.KeyValue);
            // Only the configured toggle key triggers the actions, and only when a row is
            // selected; the key is then marked handled.
            if (e.KeyCode.Equals(_ServiceToggleKey))
            {
                ListViewItem i = listView1.SelectedItems.Count > 0 ? listView1.SelectedItems[0] : null;
                if (i != null)
                {
                    UpdateSpecialService(i);
                    e.Handled = true;
                }
            }
        }

        private void UpdateSpecialService(ListViewItem lviSpecialService)
        {
            // Header rows have no tag, so they are deselected and no action runs.
            if (lviSpecialService.Tag == null)
            {
                lviSpecialService.Selected = false;
                return;
            }

            // Get the Special Service associated with the selection
            XElement ss = (XElement)lviSpecialService.Tag;

            Console.WriteLine(ss);
            XElement xml0 = GetSSElement(Services, ss);

            Console.WriteLine(xml0);

            // Loop through the actions, add a commit each time
            foreach (XElement e1 in xml0.Element("actions").Elements())
            {
                // Actions run in document order against the live Shipment, so the conditions of a
                // later action see the changes made by earlier ones.
                Console.WriteLine("Action: " + e1.Name);

                // Test if we should take this action?
                tmp[0].Bool = true;
                // Conditions work as they do in listView_Refresh: any non-empty condition that
                // selects nothing, or throws, skips this action.
                foreach (XElement e2 in e1.Elements("condition"))
                {
                    tmp[1].Str = e2.Value;
                    if (!StringTools.NullOrEmpty(tmp[1].Str))
                    {
                        tmp[1].Str = XPathFillIn(tmp[1].Str, ss);
                        tmp[0].Xml = null;
                        try
                        {
                            tmp[0].Xml = Shipment.XPathSelectElement(tmp[1].Str);
                        }
                        catch { }
                        if (tmp[0].Xml == null)
                        {
                            Console.WriteLine("No [{0}], skip...", tmp[1].Str);
                            tmp[0].Bool = false;
                            break;
                        }
                    }
                }
                if (!tmp[0].Bool) continue;

                // Replace fill in tokens on xPath if any
                string xPath = XPathFillIn(e1.GetElementValueOrDefault("xpath", ""), ss);

                // The action's element name chooses the behaviour; prompt does nothing and unknown
                // names are ignored.
                switch (e1.Name.ToString())
                {
                    case "prompt":
                        break;
                    case "set":
                        tmp[0].Xml = SelectOrCreateByXpath(Shipment, xPath, ss); 
                        if (tmp[0].Xml == null) break;
                        // The type defaults to FIXED. XPATH copies the value read from another
                        // Shipment path, and REMOVE deletes the target, which is created first if
                        // it was missing.
                        switch (e1.ReadXPath("type", "FIXED").ToUpper())
                        {
                            case "FIXED":
                                tmp[0].Xml.Value = e1.ReadXPath("value", "");
                                break;
                            case "XPATH":
                                tmp[0].Xml.Value = Shipment.ReadXPath(e1.ReadXPath("value", ""), "");
                                break;
                            case "REMOVE":
                                Console.WriteLine("Remove {0} from {1}", tmp[0].Xml.Name, tmp[0].Xml.Parent);
                                tmp[0].Xml.Remove();
                                break;
                        }
                        break;
                    case "toggle":
                        // Get the target value for the Shipment Special Service 
                        XElement xmlShipmentValue = SelectOrCreateByXpath(Shipment, xPath, ss);

                        Console.WriteLine(xmlShipmentValue);
                        sTmp[1] = "";
                        XElement[] options = e1.Elements("value").ToArray();
                        // Moves the current value to the next option and wraps the last one to the
                        // first. A value that matches no option also lands on the first, because
                        // the loop reaches the last index. For example, with options Y and N, an
                        // empty value becomes Y, Y becomes N, and N becomes Y.
                        for (int i = 0; i < options.Length; i++)
                        {
                            Console.WriteLine("{0}: {1}", i, options[i]);
                            if (options[i].Value.Equals(xmlShipmentValue.Value) || options.Length - 1 == i)
                            {
                                i++;
                                if (i == options.Length) i = 0;
                                xmlShipmentValue.Value = options[i].Value;
                                break;
                            }
                        }
                        break;

                    case "text-prompt":
                        tmp[0].Xml = SelectOrCreateByXpath(Shipment, xPath, ss);

                        // The title falls back to the service name and then to Special Services,
                        // and the prompt falls back to the name. The node's current text is the
                        // starting value and is written back only on OK.
                        var subFormTextPrompt = (Forms.IFormSpecialServiceTextPrompt)subForms["text-prompt"];
                        subFormTextPrompt.Title = e1.GetElementValueOrDefault("title", xml0.GetElementValueOrDefault("name", "Special Services"));
                        subFormTextPrompt.Prompt = e1.GetElementValueOrDefault("text", xml0.GetElementValueOrDefault("name", null));
                        subFormTextPrompt.Value = tmp[0].Xml.Value;

                        if (subFormTextPrompt.ShowDialog() == DialogResult.OK)
                            tmp[0].Xml.Value = subFormTextPrompt.Value;

                        Console.WriteLine(Shipment);
                        break;
                }
            }

            Console.WriteLine(Shipment);

            // Get the ss attribute to refresh
            tmp[0].Obj = xml0.Attribute("group");
            if (tmp[0].Obj == null) tmp[0].Obj = xml0.Attribute("id");
            Console.WriteLine(tmp[0].Obj);
            listView_Refresh((XAttribute)tmp[0].Obj);
        }


        private void listView1_KeyPress(object sender, KeyPressEventArgs e)
        {
            Console.WriteLine("KeyPress: {0}", e.KeyChar);
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            // The Select button is also the form's accept button, and it applies the selected
            // row's actions in the same way as the toggle key.
            ListViewItem i = listView1.SelectedItems.Count > 0 ? listView1.SelectedItems[0] : null;
            if (i != null) UpdateSpecialService(i);
        }
    }
}
