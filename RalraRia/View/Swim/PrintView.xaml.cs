/*
 * Turns a finished session into report files. The four print grids are rendered to PNG files in a
 * temp folder under the app directory, and each motor's samples go into its own worksheet of a
 * workbook. The images are stacked into a PDF, which gets a header and footer and is copied into a
 * ReportTempFolder on the desktop. The workbook and the final PDF are uploaded by SFTP, and their
 * download URLs are stored on the PrintViewModel held in DataContext. The image path fields are
 * shared state: Button_Click sets them and renders the images before SavePdf reads them back.
 */
using CommunityToolkit.Mvvm.Messaging;
using ZenreVex.Core.Device;
using ZenreVex.Core.Tool;
using RalraRia.Messenger;
using RalraRia.Pdf;
using RalraRia.ViewModel.Swim;
using iText.IO.Image;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Layout;
using iText.Layout.Element;
using OfficeOpenXml;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using static LiveChartsCore.Measure.Margin;
using Path = System.IO.Path;
using Image = iText.Layout.Element.Image;
using Paragraph = iText.Layout.Element.Paragraph;
using TextAlignment = iText.Layout.Properties.TextAlignment;

namespace RalraRia.View.Swim
{
    /// <summary>
    /// PrintView.xaml 的交互逻辑
    /// </summary>
    public partial class PrintView : UserControl
    {
        /// <summary>
        /// Folder for the intermediate images and report files; it sits next to the executable and
        /// ends with a backslash.
        /// </summary>
        String tempPath = AppDomain.CurrentDomain.BaseDirectory + "temp\\";
        /// <summary>
        /// Image paths filled in by Button_Click and read back by SavePdf, so SavePdf depends on
        /// Button_Click having set them and written the images first.
        /// </summary>
        String HeaderDataPath;
        String Table1DataPath;
        String Table2DataPath;
        String ChartDataPath;
        public PrintView()
        {
            InitializeComponent();
            Loaded += (s, e) => (DataContext as PrintViewModel)?.ViewLoadCommand.Execute(rootGrid);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

            // The view model supplies the motor sample lists and receives the upload URLs; the
            // cast throws if DataContext holds any other type.
            PrintViewModel vm = (PrintViewModel)this.DataContext;
            // Runs before any file is written under tempPath.
            ToolClass.CheckFolderExist(tempPath);
            HeaderDataPath = Path.Combine(tempPath, "HeadData.png");
            Table1DataPath = Path.Combine(tempPath, "Table1Data.png");
            Table2DataPath = Path.Combine(tempPath, "Table2Data.png");
            ChartDataPath = Path.Combine(tempPath, "ChartData.png");


            // 1、保存各个控件为图片   
            SaveGridToImage(printGrid_header, printGridParent_header, HeaderDataPath);
            // The file names are fixed, so each click overwrites the previous images; all four
            // must be on disk before SavePdf embeds them.
            SaveGridToImage(printGrid_Table1, printGridParent_Table1, Table1DataPath);
            SaveGridToImage(printGrid_Table2, printGridParent_Table2, Table2DataPath);
            SaveGridToImage(printGrid_Chart, printGridParent_Chart, ChartDataPath);


            // 2、保存Excel和PDF文档

            String savePdfPath = Path.Combine(tempPath, "Report" + DateTime.Now.ToString("yyyy -MM-dd HHmmssff") + ".pdf");
            // The two names come from separate DateTime.Now calls, so their hundredth-of-second
            // stamps can differ; the workbook is uploaded under this name.
            String saveExcelPath = Path.Combine(tempPath, "Report" + DateTime.Now.ToString("yyyy -MM-dd HHmmssff") + ".xlsx");

            //保存Excel
            SaveExcel(saveExcelPath,vm.TrainingData.Motor1_Data,vm.TrainingData.Motor2_Data);

            // 导航到PDF页面
            WebBrowser wb = new WebBrowser();
            // SavePdf, including its upload, finishes before the browser is given the returned
            // desktop path, because the argument is evaluated first.
            wb.Navigate(SavePdf(savePdfPath));
        }

        private String SavePdf(String path)
        {
            PrintViewModel vm = (PrintViewModel)DataContext;
            PdfDocument pdf = new PdfDocument(new PdfWriter(path));
            pdf.SetDefaultPageSize(PageSize.A4);
            Document document = new Document(pdf);
            //add logo + title
            iText.Layout.Element.Image img00 = new Image(ImageDataFactory.Create(HeaderDataPath));
            // Scale(1, 1) leaves the captured image at its natural size; all four images use the
            // same margins so they line up in one column.
            img00.Scale(1f, 1f)
                 .SetTextAlignment(TextAlignment.CENTER)
                 .SetMarginLeft(5f)
                 .SetMarginTop(20);
            document.Add(img00);

            //添加图片到pdf上去，并设置图片大小
            iText.Layout.Element.Image img01 = new Image(ImageDataFactory.Create(Table1DataPath));
            img01.Scale(1f, 1f)
                 .SetTextAlignment(TextAlignment.CENTER)
                 .SetMarginLeft(5f)
                 .SetMarginTop(20);
            document.Add(img01);


            //添加图片到pdf上去，并设置图片大小
            iText.Layout.Element.Image img02 = new Image(ImageDataFactory.Create(Table2DataPath));
            img02.Scale(1f, 1f)
                 .SetTextAlignment(TextAlignment.CENTER)
                 .SetMarginLeft(5f)
                 .SetMarginTop(20);
            document.Add(img02);

            //添加图片到pdf上去，并设置图片大小
            iText.Layout.Element.Image img03 = new Image(ImageDataFactory.Create(ChartDataPath));
            img03.Scale(1f, 1f)
                 .SetTextAlignment(TextAlignment.CENTER)
                 .SetMarginLeft(5f)
                 .SetMarginTop(20);
            document.Add(img03);

            // Closing writes the PDF out and releases the file, which PdfHeaderFooter then reads
            // from path.
            document.Close();

            ToolClass.CheckFolderExist(Environment.GetFolderPath(Environment.SpecialFolder.Desktop)+ "\\ReportTempFolder");
            // The '-2' in the format string is copied as literal text, so this copy's name differs
            // from the temp file's; a fresh DateTime.Now stamp is taken here.
            String newPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\ReportTempFolder" + "\\Report" + DateTime.Now.ToString("yyyy-MM-dd HHmmssff-2") + ".pdf";
            string iconPath = Path.Combine(tempPath, "Icon.png");
            // The logo is an embedded application resource, so it is first written out to a PNG
            // file, because PdfHeaderFooter is given file paths.
            SaveBitmapImageIntoFile(new BitmapImage(new Uri("pack://application:,,,/Assets/Images/RendatoLogo.png")), iconPath);
            PdfHeaderFooter pdfHeaderFooter = new PdfHeaderFooter(HeaderDataPath, iconPath, "", "", "", "");
            // Reads the closed PDF at path and writes the version with header and footer to
            // newPath; only that copy is uploaded and returned.
            pdfHeaderFooter.AddHeaderAndFooter(path, newPath);

            // The notice text is looked up in the merged language resources, so it follows the
            // language chosen through LangChangeViewModel.
            WeakReferenceMessenger.Default.Send(new GlobalNoticeMessage((String)Application.Current.Resources["PrintView_PrintSuccess"]));

            vm.HttpPdfFilePath = SendFileToCloud(newPath);
            // Set after HttpPdfFilePath, so the export button appears only once the PDF URL is
            // known.
            vm.ExportButtonShow = true;

            return newPath;
        }
        /// <summary>
        /// Writes each motor's samples to its own sheet, Motor1 and Motor2, with the property names
        /// as the header in row 1. It then uploads the file and stores its URL on the view model.
        /// The returned path is a fresh desktop name with the '-2' suffix, and this method writes
        /// no file there.
        /// </summary>
        String SaveExcel(String path, List<CleanDeviceData> m1,List<CleanDeviceData> m2) {
            PrintViewModel vm = (PrintViewModel)this.DataContext;
            using (ExcelPackage package = new ExcelPackage(new FileInfo(path)))
            {
                // 向工作表中添加数据
                // 添加数据到第一个工作表
                package.Workbook.Worksheets.Add("Motor1").Cells["A1"].LoadFromDataTable(ConvertMotorTrainingData(m1), true);
                // 添加第二个工作表
                package.Workbook.Worksheets.Add("Motor2").Cells["A1"].LoadFromDataTable(ConvertMotorTrainingData(m2), true);
                // 保存Excel文件
                package.Save();
            }

            vm.HttpExcelFilePath = SendFileToCloud(path);

            return Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\ReportTempFolder" + "\\Report" + DateTime.Now.ToString("yyyy-MM-dd HHmmssff-2") + ".xlsx";
        }

        /// <summary>
        /// Builds one typed column per public property of CleanDeviceData and one row per sample,
        /// in list order; null property values are stored as DBNull. An empty list gives a table
        /// with columns only, so its sheet gets just the header row.
        /// </summary>
        DataTable ConvertMotorTrainingData(List<CleanDeviceData> motorData)
        {
            DataTable dataTable = new DataTable();

            // 动态添加列
            foreach (var prop in typeof(CleanDeviceData).GetProperties())
            {
                dataTable.Columns.Add(prop.Name, prop.PropertyType);
            }

            // 添加行数据
            foreach (var item in motorData)
            {
                var row = dataTable.NewRow();
                foreach (var prop in typeof(CleanDeviceData).GetProperties())
                {
                    row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                }
                dataTable.Rows.Add(row);
            }

            return dataTable;
        }


        /// <summary>
        /// Uploads the file to a fixed folder on the server and returns the matching public URL.
        /// The URL is built from the file name alone, so two uploads with the same name share one
        /// URL. The server account is not part of the program: it is read from the environment
        /// variables SWIM_REPORT_SFTP_USER and SWIM_REPORT_SFTP_PASSWORD, and without them the
        /// upload fails and is logged.
        /// </summary>
        private string SendFileToCloud(string filePath) {
            SftpUploader.UploadFile("files.example", 22, Environment.GetEnvironmentVariable("SWIM_REPORT_SFTP_USER"), Environment.GetEnvironmentVariable("SWIM_REPORT_SFTP_PASSWORD"), filePath, "/home/soft/nginx/staticFile/WinPadApp/Swim_Report/");
            return "https://files.example/WinPadApp/Swim_Report/" + Path.GetFileName(filePath);
        }
        /// <summary>
        /// The bitmap takes the larger size of grid and parent, while the grid's own size is passed
        /// separately. For an 800x300 grid in a 900x250 parent, the bitmap is 900x300 and the grid
        /// is 800x300. Sizes are ActualWidth and ActualHeight truncated to int, so the grid must
        /// already be laid out.
        /// </summary>
        private static void SaveGridToImage(Grid printUI,FrameworkElement parent, String path)
        {
            int printUIWidth = (int)printUI.ActualWidth;
            int printUIHeight = (int)printUI.ActualHeight;
            int bitmapWidth = (int)Math.Max(printUI.ActualWidth, parent.ActualWidth);
            int bitmapHeight = (int)Math.Max(printUI.ActualHeight, parent.ActualHeight);

            ControlTools.UISaveToImage(printUI, path, bitmapWidth, bitmapHeight, printUIWidth, printUIHeight);
        }

        /// <summary>
        /// Encodes the image's frame as PNG and replaces any existing file at filePath.
        /// </summary>
        public static void SaveBitmapImageIntoFile(BitmapImage bitmapImage, String filePath)
        {
            BitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmapImage));
            using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
            {
                encoder.Save(fileStream);
            }
        }
    }
}
