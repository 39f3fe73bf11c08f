/*
 * Hands out Windows Forms dialogs from TalvaTo.CustomForms typed only as small interfaces, through
 * static factory methods. Extension methods show them modally by casting each interface back to
 * its concrete form.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Xml.Linq;
using TalvaTo.CustomForms;

namespace TalvaTo
{
    public class Forms
    {
        public interface IFormDataGridView
        {
            String WindowTitle { get; set; }
            DataTable DataGridTable { get; set; }
            DataGridView DataGridView { get; set; }
            Button Button1 { get; set; }
            Button Button2 { get; set; }
            Button Button3 { get; set; }
            IButtonControl AcceptButton { get; set; }
        }
        public static IFormDataGridView CreateFormDataGridView() { return new Form_DataGrid(); }

        public interface IFormSpecialServices
        {
            XElement Shipment { get; set; }
        }
        public static IFormSpecialServices CreateFormSpecialServices() { return new Form_SpecialServices(); }

        public interface IFormSpecialServiceTextPrompt
        {
            String Title { get; set; }
            String Prompt { get; set; }
            String Value { get; set; }
        }
        public static IFormSpecialServiceTextPrompt CreateFormSpecialServiceTextPrompt() { return new Form_TextPrompt(); }
    }

    public static class FormExtensions
    {
        /// <summary>
        /// Each cast expects the object made by the matching factory above; any other
        /// implementation of the interface throws InvalidCastException here.
        /// </summary>
        public static DialogResult ShowDialog(this Forms.IFormDataGridView form) { return ((Form_DataGrid)form).ShowDialog(); }
        public static DialogResult ShowDialog(this Forms.IFormSpecialServices form) { return ((Form_SpecialServices)form).ShowDialog(); }
        public static DialogResult ShowDialog(this Forms.IFormSpecialServiceTextPrompt form) { return ((Form_TextPrompt)form).ShowDialog(); }
    }
}
