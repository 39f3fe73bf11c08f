namespace TalvaTo.CustomForms
{
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Dynamic;
using MIRITIA.Data;
using Subro.Controls;

	public partial class Form_SpecialServices : System.Windows.Forms.Form, Forms.IFormSpecialServices
	{
		XElement xeShipment;
		XElement xeSpSvcs;
		bool Loaded = false;
		List<int> ColWidths = new List<int>();
		/// <summary>
		/// These scratch slots are shared. dgvServices_UpdateRow overwrites sTmp[0] to sTmp[4], so
		/// no value in them survives between calls.
		/// </summary>
		int[] iTmp = new int[10];
		string[] sTmp = new string[10];
		DataSet dsServices = new DataSet();
		DataTable dtServices = new DataTable();
		KeyValuePair<int,bool> Previous = new KeyValuePair<int,bool>();

		/* Dictionary to store instantiated subforms: */
		Dictionary<string,object> subForms = new Dictionary<string,object>() {
			{"text-prompt", Forms.CreateFormSpecialServiceTextPrompt()}
		};

		public Form_SpecialServices()
		{
			InitializeComponent();
		}

		void Form_CsSpecialServices_Load(object sender, EventArgs e)
		{
			xeSpSvcs = XElement.Load("SpecialServices\\\\sstest.xml");
			Console.WriteLine("{0}",xeSpSvcs);

			xeShipment = XElement.Load("SpecialServices\\\\testshipment.xml");
			Console.WriteLine("{0}",xeShipment);

			dtServices.Columns.Add("ss_name",typeof(string));
			dtServices.Columns.Add("ss_value",typeof(string));
			dtServices.Columns.Add("ss_grp_id",typeof(string));
			dtServices.Columns.Add("ss_grp_name",typeof(string));

			dtServices.Columns.Add("ss_id");

			dsServices.Tables.Add(dtServices);
			dataGridView1.DataSource=dsServices;
			dataGridView1.DataMember=dsServices.Tables[0].TableName;
			DataGridViewGrouper grouper = new DataGridViewGrouper(dataGridView1);
			grouper.Options.ShowCount = false;
			grouper.Options.ShowGroupName = false;

			iTmp[0] = 0;
			iTmp[2] = 0;
			dgvServices.RowHeadersWidth = 46;
			sTmp[2] = "";
			foreach(var v in xeSpSvcs.Elements("ssgroup")) {
				iTmp[2]++;
				iTmp[3] = 0;
				if(v.Attribute("id") == null) v.Add(new XAttribute("id",iTmp[2]));
				sTmp[0] = v.Attribute("id").Value;
				System.Console.WriteLine("SS Group: " + sTmp[0]);
				treeView1.Nodes.Add(sTmp[0],v.GetElementValueOrDefault("name",sTmp[0]));
				foreach(var v2 in v.Elements("ss")) {
					iTmp[3]++;
					sTmp[1] = v2.Element("name").Value;
					System.Console.WriteLine("SS: " + sTmp[1]);
					iTmp[1]=dgvServices.Rows.Add();

					DataRow dr = dtServices.NewRow();
					// iTmp[0] counts groups, so every row of each second group is shaded at 90% of
					// the default color. For example, a channel of 255 becomes 229.
					if(iTmp[0] % 2 == 1) {
						System.Console.WriteLine("Alternate row");
						dgvServices.Rows[iTmp[1]].DefaultCellStyle.BackColor = Color.FromArgb(
							(dgvServices.DefaultCellStyle.BackColor.R * 9) / 10,
							(dgvServices.DefaultCellStyle.BackColor.G * 9) / 10,
							(dgvServices.DefaultCellStyle.BackColor.B * 9) / 10
						);
					}
					// A value starting with N replaces the checkbox with a text cell. Later type
					// checks on the "enabled" cell then skip that row.
					if(v2.TryGetElementValue("showcheckbox","Y").ToUpper().StartsWith("N")) {
						dgvServices["enabled",iTmp[1]] = new DataGridViewTextBoxCell();
					} else {
						dgvServices["enabled",iTmp[1]].Value = false;
						if(v2.Element("field") != null) {
							sTmp[3] = xeShipment.XReadXPath(v2.Element("field").Value,"");
							System.Console.WriteLine(sTmp[3]);
							// The box starts checked when the shipment value at the service's
							// "field" XPath equals the group's "value".
							if(sTmp[3] == v.ReadXElement("value","")) dgvServices["enabled",iTmp[1]].Value=true;
						}
					}
					try {
						dgvServices["ssg_id",iTmp[1]].Value=v.Attribute("id").Value;
						dr["ss_grp_id"] = v.Attribute("id").Value;
					}
					catch(Exception ex) {
						System.Console.WriteLine("{0}",ex);
						// If the group has no id, its 1-based position is written into the XML as
						// its id.
						v.Add(new XAttribute("id",iTmp[2]));
						dgvServices["ssg_id",iTmp[1]].Value=v.Attribute("id").Value;
						dr["ss_gid"] = v.Attribute("id").Value;
					}
					try {
						dgvServices["ss_id",iTmp[1]].Value=v2.Attribute("id").Value;
						dr["ss_id"] = v2.Attribute("id").Value;
					}
					catch {
						// If the service has no id, its 1-based position within the group is
						// written into the XML as its id.
						v2.Add(new XAttribute("id",iTmp[3]));
						dgvServices["ss_id",iTmp[1]].Value=v2.Attribute("id").Value;
						dr["ss_id"] = v2.Attribute("id").Value;
					}
					dgvServices["special_service",iTmp[1]].Value=v2.Element("name").Value;
					dr["ss_name"] = v2.Element("name").Value;
					dr["ss_grp_name"] = v.GetElementValueOrDefault("name",sTmp[0]);
					treeView1.Nodes[sTmp[0]].Nodes.Add(v.Attribute("id").Value,v2.GetElementValueOrDefault("name",v.Attribute("id").Value));
					tabControl1.TabPages.Add(sTmp[0] + "." + v.Attribute("id").Value);

					dtServices.Rows.Add(dr);
				}
				iTmp[0]++;
			}
			// Grouping is applied only after every row is in the table.
			grouper.SetGroupOn("ss_grp_name");
			dataGridView1.Columns["ss_grp_id"].Visible=false;
			dataGridView1.Columns["ss_grp_name"].Visible=false;
			dataGridView1.Columns["ss_id"].Visible=false;
			// This is set last. Cell values assigned during loading raise CellValueChanged, which
			// returns early until this flag is true.
			Loaded = true;
		}
		void listView1_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
		{
			var lView = (ListView)sender;
			e.NewWidth = lView.Columns[e.ColumnIndex].Width;
			// Cancelling keeps the column at its current width.
			e.Cancel = true;
		}

		void listView1_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
		{
			if(!Loaded) return;
			var lView = (ListView)sender;
			lView.Columns[e.ColumnIndex].Width = ColWidths[e.ColumnIndex];
		}
		void listView1_SelectedIndexChanged(object sender, EventArgs e)
		{

		}
		void listView1_DoubleClick(object sender, EventArgs e)
		{
		}

		void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{

		}

		void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{

		}

		/// <summary>
		/// A checkbox cell commits its value only when editing ends. Ending the edit on mouse up
		/// makes CellValueChanged fire at once.
		/// </summary>
		void dgvServices_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
		{
			/* End edit only if it is a check box: */
			if(dgvServices.Columns["enabled"].Index == e.ColumnIndex && e.RowIndex >= 0 && dgvServices[e.ColumnIndex,e.RowIndex].GetType() == typeof(DataGridViewCheckBoxCell)) dgvServices.EndEdit();
		}

		void dgvServices_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if(!Loaded) return;
			Console.WriteLine("CellValueChanged (" + e.ColumnIndex.ToString() + ", " + e.RowIndex.ToString() + ")");
			if(dgvServices.Columns["enabled"].Index == e.ColumnIndex && dgvServices[e.ColumnIndex,e.RowIndex].GetType() == typeof(DataGridViewCheckBoxCell)) {
				if((bool)dgvServices.Rows[e.RowIndex].Cells["enabled"].Value) dgvServices.Rows[e.RowIndex].HeaderCell.Style.BackColor = Color.LawnGreen;
				else dgvServices.Rows[e.RowIndex].HeaderCell.Style.BackColor = dgvServices.RowHeadersDefaultCellStyle.BackColor;
			}
		}

		void Form_CsSpecialServices_Shown(object sender, EventArgs e)
		{
		}

		void dgvServices_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			dgvServices_UpdateRow(e.RowIndex);
		}

		void dgvServices_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
		{
			Console.WriteLine("DataBindingComplete: " + e.ListChangedType.ToString());
		}

		void dgvServices_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
		}

		void dgvServices_UpdateRow(int iRowIndex)
		{
			Console.WriteLine("dgvServices_UpdateRow(" + iRowIndex.ToString() + ")");
			// Row n maps to the (n+1)th ss element in document order, so grid rows must stay in
			// the same order as the ss elements added in Load, one row each. For example, row 0 is
			// ss[1].
			XElement x = xeSpSvcs.XPathSelectElement("/descendant::ss[" + (iRowIndex+1).ToString() + "]");
			XElement xp = x.Parent;
			XElement xo = null;
			/* Get the selected SS from the spSvcsXml: */
			Console.WriteLine("{0}",x);
			/* The parent of the SS will be the SSG branch: */
			string sID = x.Parent.Attribute("id").Value;
			string sSSRef = x.GetElementValueOrDefault("field",null);
			// The current value is the group's "value", else the service's "default", else the
			// group's "default", else null.
			string sCurrentValue = x.Parent.GetElementValueOrDefault("value",x.GetElementValueOrDefault("default",x.Parent.GetElementValueOrDefault("default",null)));
			string sNewValue = null, sUpdateCallback = null;
			bool bNext = false;
			// This picks the option after the one whose value equals the current value. With
			// options A, B, C and current B, the result is C. With current C, or a value matching
			// no option, the first option, A, is used below.
			foreach(var v in x.Descendants("option")) {
				if(bNext) {
					xo = v;
					sNewValue = v.Element("value").Value;
					sUpdateCallback = v.GetElementValueOrDefault("show","");
					break;
				}
				if(v.GetElementValueOrDefault("value",null) == sCurrentValue) bNext = true;
			}
			if(xo == null) {
				// FirstOrDefault gives null on a service with no option elements.
				xo = x.Descendants("option").FirstOrDefault();
				if(xo != null) sNewValue = xo.GetElementValueOrDefault("value",null);
				if(xo != null) sUpdateCallback = xo.GetElementValueOrDefault("show","");
				Console.WriteLine(sNewValue);
			}
			if(xo == null) {
				sNewValue = xp.GetElementValueOrDefault("default",null);
			}
			Console.WriteLine("New value: \"" + sNewValue + "\" (" + (sNewValue == null).ToString() + ")");

			/* Cycle through the option -> actions subtree: */
			if(xo != null) foreach(var v in xo.XPathSelectElements("./actions/*")) Console.WriteLine(v.Name);
			// The actions run here are those under the ss element itself, then those of the
			// chosen option.
			foreach(var v in x.XPathSelectElements("./actions/*").Concat(xo != null ? xo.XPathSelectElements("./actions/*") : Enumerable.Empty<XElement>())) {
				Console.WriteLine("Action: " + v.ToString());
				switch(v.Name.ToString()) {
					case "enabled":
						dgvServices.Rows[iRowIndex].Cells["enabled"].Value = true;
						break;
					case "show":
						try {
							// The action text has the form "kind:target", split at the first
							// colon. An item target is "group.service", so "item:2.3" means group
							// id 2, service id 3.
							string[] sShow = v.Value.Split(new char[] {':'});
							sTmp[0] = v.Value;
							sTmp[1] = sTmp[0].Substring(0,sTmp[0].IndexOf(":"));
							sTmp[2] = sTmp[0].Substring(sTmp[0].IndexOf(":")+1);
							// "show" switches on a child "type" element, while "hide" switches on
							// the text before the colon.
							switch(v.GetElementValueOrDefault("type",null)) {
								/* Control a child item (row): */
								case "item":
									string[] sShowItem = sShow[1].Split(new char[] {'.'});
									sTmp[3] = sTmp[2].Substring(0,sTmp[2].IndexOf("."));
									sTmp[4] = sTmp[2].Substring(sTmp[2].IndexOf(".")+1);
									// If no row has that id pair, First throws, and the catch
									// below only logs it.
									dgvServices.Rows.Cast<DataGridViewRow>().Where(r => r.Cells["ssg_id"].Value.ToString().Equals(sShowItem[0]) && r.Cells["ss_id"].Value.ToString().Equals(sShowItem[1])).First().Visible = true;
									break;

								case "form":
									string sFormName = v.GetElementValueOrDefault("name",null);
									if(subForms.ContainsKey(sFormName)) {
										switch(sFormName) {
											/* Call the text prompt: */
											case "text-prompt":
												Forms.IFormSpecialServiceTextPrompt f = (Forms.IFormSpecialServiceTextPrompt)subForms[sFormName];

												// The prompt form is created once in subForms and
												// reused, so its prompt and value are reset before
												// every showing.
												f.Prompt = x.GetElementValueOrDefault("name","");
												f.Value = "";
												if(f.ShowDialog() == DialogResult.OK) MessageBox.Show(f.Value);
												break;
											default:
												break;
										}
									}
									break;
							}
						}
						catch(Exception e) {
							Console.WriteLine(e.Source + ": " + e.Message);
						}
						break;
					case "hide":
						try {
							sTmp[0] = v.Value;
							sTmp[1] = sTmp[0].Substring(0,sTmp[0].IndexOf(":"));
							sTmp[2] = sTmp[0].Substring(sTmp[0].IndexOf(":")+1);
							switch(sTmp[1]) {
								/* Hide a child item (row): */
								case "item":
									sTmp[3] = sTmp[2].Substring(0,sTmp[2].IndexOf("."));
									sTmp[4] = sTmp[2].Substring(sTmp[2].IndexOf(".")+1);
									dgvServices.Rows.Cast<DataGridViewRow>().Where(r => r.Cells["ssg_id"].Value.ToString().Equals(sTmp[3]) && r.Cells["ss_id"].Value.ToString().Equals(sTmp[4])).First().Visible = false;
									break;
							}
						}
						catch(Exception e) {
							Console.WriteLine(e.Source + ": " + e.Message);
						}
						break;
					default:
						break;
				}
					
			}
			/* If there is a new value to update */
			if(sNewValue != null) {
				/* Update the XML to reflect the new value: */
				try {
					// A missing "value" element gives a null reference here, and the catch adds
					// the element instead. The value is stored on the group, so the loop below
					// refreshes every row of that group.
					xp.Element("value").Value = sNewValue;
				}
				catch {
					xp.Add(new XElement("value",sNewValue));
				}
			}
			int iDisplayIndex = -1;
			foreach(DataGridViewRow row in dgvServices.Rows.Cast<DataGridViewRow>().Where(r => r.Cells["ssg_id"].Value.ToString().Equals(sID))) {
				// Rows are matched back to XML by group id and service id. SingleOrDefault throws
				// if either id repeats.
				XElement f = xeSpSvcs.Elements("ssgroup").Where(grp => grp.Attribute("id").Value == row.Cells["ssg_id"].Value.ToString()).SingleOrDefault().Elements("ss").Where(svc => svc.Attribute("id").Value == row.Cells["ss_id"].Value.ToString()).SingleOrDefault();
				XElement f2 = null;
				Console.WriteLine(f.ToString());
				try {
					// When no option has the new value, f2 stays null and its ToString throws. The
					// cell then shows the service's first "default" descendant, or an empty
					// string.
					f2 = f.Descendants("option").Where(opt => opt.Element("value").Value == sNewValue).SingleOrDefault();
					Console.WriteLine("option: " + f2.ToString());
					row.Cells["option1"].Value = f2.Element("text").Value;
				} catch(Exception e2) {
					Console.WriteLine(e2.Message);
					/* Empty cell: */
					try {
						row.Cells["option1"].Value = f.Descendants("default").First().Value;
					}
					catch {
						row.Cells["option1"].Value = "";
					}
				}
				/* If the row has a checkbox column then trigger or remove the state: */
				Console.WriteLine(row.Cells["enabled"].GetType().ToString());
				if(row.Cells["enabled"].GetType() == typeof(DataGridViewCheckBoxCell)) {
					if(f2 != null) {
						try {
							/* Value can be blank and therefore will not be evaluated: */
							if(f2.Element("enabled") != null) {
								row.Cells["enabled"].Value = true;
								row.HeaderCell.Style.Font = new Font("WingDings", (float)12.0,FontStyle.Bold);
								row.HeaderCell.Value = "\x00FC";
							}
							else row.HeaderCell.Value = "";
						}
						catch {
							row.HeaderCell.Value = "";
							row.Cells["enabled"].Value = false;
						}
					}
					else {
						row.Cells["enabled"].Value = false;
						row.HeaderCell.Value = "";
					}
				}
			}
			/* Update the selected row to reflect the selected options: */
			try {dgvServices[dgvServices.Columns["option1"].Index,iRowIndex].Value = XmlLinq.TryGetElementValue(x.Descendants("option").Where(x2 => x2.TryGetElementValue("value",null) == sNewValue).SingleOrDefault(),"text","");}
			catch { }
			Console.WriteLine(xeSpSvcs.XPathSelectElement("/descendant::ss[" + (iRowIndex+1).ToString() + "]").ToString());
		}

		void dgvServices_CellValidated(object sender, DataGridViewCellEventArgs e)
		{
		}

		void dgvServices_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			Console.WriteLine("dgvServices_CellValidating(" + e.ColumnIndex.ToString() + ", " + e.RowIndex.ToString() + ")");
			Console.WriteLine(e.FormattedValue.ToString());
			Console.WriteLine(Previous.Value.ToString());
			if(e.ColumnIndex == dgvServices.Columns["enabled"].Index)
				if(e.RowIndex == Previous.Key)
					if(e.FormattedValue is bool && (bool)e.FormattedValue != Previous.Value)
						dgvServices_UpdateRow(e.RowIndex);
		}

		void dgvServices_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			// This records the row and its checked state when editing starts. CellValidating
			// reruns dgvServices_UpdateRow only when the same row's state has changed.
			if(e.ColumnIndex == dgvServices.Columns["enabled"].Index && dgvServices[e.ColumnIndex,e.RowIndex].Value is bool) Previous = new KeyValuePair<int,bool>(e.RowIndex,(bool)dgvServices[e.ColumnIndex,e.RowIndex].Value);
		}

		void button1_Click(object sender, EventArgs e)
		{
		}

		void dgvServices_RowHeadersWidthChanged(object sender, EventArgs e)
		{
			Console.WriteLine("RowHeaderWidth: " + dgvServices.RowHeadersWidth.ToString());
		}

		void dgvServices_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
		{
			MessageBox.Show("deleting");
			// Deletion is always cancelled, which keeps row positions aligned with the ss
			// positions that dgvServices_UpdateRow looks up.
			e.Cancel=true;
		}
	}
}
