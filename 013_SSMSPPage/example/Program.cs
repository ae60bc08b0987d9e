using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Solrovia.Unison.Abstractions.Enums;
using SSMS.PPage.Commands;
using SSMS.PPage.Controls;
using SSMS.Schema.Commands;
using SSMS.Schema.Nodes;
using WELNETEC.CommonResources.Interfaces;
using WELNETEC.DataAccessLayer;

namespace SSMS.PPage.Example;

/// <summary>
/// Does the Unison client's part for one SSMS page: creates it with the client service, hands it
/// its details and shows it in a form; with a PNG path it saves the form's picture and closes.
/// Usage: SSMS.PPage.Example.exe command|result|cardprofiles [--png=FILE] [--MainDB=CONNECTION]
/// </summary>
internal static class Program
{
    [STAThread]
    private static int Main(string[] args)
    {
        var page = args.Length > 0 ? args[0] : "command";
        string png = null;
        var mainDB = "Data Source=127.0.0.1;Initial Catalog=Unison;Integrated Security=True;Connect Timeout=5";
        foreach (var a in args)
        {
            if (a.StartsWith("--png=")) png = a.Substring(6);
            if (a.StartsWith("--MainDB=")) mainDB = a.Substring(9);
        }
        var client = new ClientService(mainDB);
        var form = new Form { Text = "SSMS " + page, ClientSize = new Size(480, 400) };
        Control shown = null;
        try
        {
            switch (page)
            {
                case "command": shown = CommandPage(client, form); break;
                case "result": shown = ResultPage(client); break;
                case "cardprofiles": shown = CardProfilesPage(client); break;
                default: Console.Error.WriteLine("unknown page: " + page); return 2;
            }
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("The page could not be opened: " + ex.GetBaseException().Message);
            return 1;
        }
        shown.Dock = DockStyle.Fill;
        form.Controls.Add(shown);
        if (png != null)
        {
            form.Shown += (s, e) =>
            {
                var timer = new Timer { Interval = 700 };
                timer.Tick += (s2, e2) =>
                {
                    timer.Stop();
                    Save(form, png);
                    form.Close();
                };
                timer.Start();
            };
        }
        Application.Run(form);
        return 0;
    }

    /// <summary>The input command page over a node's command list, with the combo box a command page lays on it.</summary>
    private static Control CommandPage(IClientService client, Form form)
    {
        var nodeCommands = SsmsCommandDetail.SerializeCommands(new[]
        {
            new SsmsCommandDetail { CommandId = 1, CommandCode = 101, CommandDescription = "Disable monitor point", CommandType = CommandType.ManualCommand },
            new SsmsCommandDetail { CommandId = 2, CommandCode = 102, CommandDescription = "Enable monitor point", CommandType = CommandType.ManualCommand },
            new SsmsCommandDetail { CommandId = 3, CommandCode = 103, CommandDescription = "Return to schedule", CommandType = CommandType.ManualCommand },
        });
        var page = new InputCommandsBase();
        var combo = new ComboBoxEdit { Location = new Point(12, 12), Width = 300 };
        page.Controls.Add(combo);
        page.UpdateCombo(nodeCommands, combo);
        page.BindCommand(combo, c => c.CommandToExecute);
        page.InitPPage(client, new InputCommands());
        form.Shown += (s, e) => combo.DroppedDown = true;
        return page;
    }

    /// <summary>The import's result page while the import runs, with the progress it reported so far.</summary>
    private static Control ResultPage(IClientService client)
    {
        var details = new ImportUserAccess
        {
            Progress = new List<string>
            {
                "Import started",
                "Reading card holders from SSMS",
                "Read 120 card holders",
                "Importing access groups",
                "Importing users 1-50 of 120",
            }
        };
        var page = new ImportUserAccessResultPPage();
        page.InitPPage(client, details, new MethodCall { ResponseStatus = MethodResponseStatus.InProgress });
        return page;
    }

    /// <summary>
    /// The server node's card profile map for card profiles 1 and 2; the page reads the card
    /// profiles from the main database, shows each mapped one under its name there and drops a
    /// mapping whose profile is not there.
    /// </summary>
    private static Control CardProfilesPage(IClientService client)
    {
        var page = new CardProfiles();
        var map = new List<MapCardProfile>
        {
            new MapCardProfile { CardProfilePk = 1, CustomerCode = 1001, CardFormatName = "Standard" },
            new MapCardProfile { CardProfilePk = 2, CustomerCode = 1002, CardFormatName = "Standard" },
        };
        page.Initialize(client, map, false, true, new List<CardFormat> { new CardFormat("Standard", "26 bit", 0) });
        return page;
    }

    private static void Save(Form form, string png)
    {
        // The screen's picture shows an open drop-down list too; the form's own drawing is the fallback.
        var bounds = form.RectangleToScreen(form.ClientRectangle);
        using (var bmp = new Bitmap(bounds.Width, bounds.Height))
        {
            try
            {
                using (var g = Graphics.FromImage(bmp)) g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
            }
            catch (Exception)
            {
                form.DrawToBitmap(bmp, new Rectangle(Point.Empty, bounds.Size));
            }
            bmp.Save(png, ImageFormat.Png);
        }
        Console.WriteLine("saved " + png);
    }
}
