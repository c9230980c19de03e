/*
 * Handles the upload button: the posted file is checked against an extension allow list and a size
 * cap, then given a name that does not collide with an existing file in a fixed folder, and saved
 * there. The outcome is shown in the label. Each rejected check writes its message and returns
 * before anything touches the disk.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Collections.Generic;

namespace Company_Using.Web
{
    public partial class UpFile : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btnUpload_Click(object sender, EventArgs e)
        {
            // When no file was posted, nothing runs and the label keeps its current text.
            if (FU1.HasFile)
            {
                //檔名
                string name = FU1.FileName;
                //副檔名
                string extension = Path.GetExtension(name).ToLowerInvariant();
                //允許的副檔名清單
                List<String> allowList = new List<string> { ".rar", ".7z", ".zip", ".jpg", ".bmp" };
                // The extension was lower-cased, so "PHOTO.JPG" passes as ".jpg"; a name with no
                // extension gives an empty string, which is not in the list.
                if (allowList.IndexOf(extension) == -1)
                {
                    lblMessage.Text = "不允許該檔案上傳";
                    return;
                }

                //檔案大小  20MB / 21000000
                int fileSize = FU1.PostedFile.ContentLength;
                // ContentLength is in bytes and the comparison is strict, so a file of exactly
                // 21000000 bytes is accepted.
                if (fileSize > 21000000)
                {
                    lblMessage.Text = "檔案大小上限為 20MB，該檔案無法上傳";
                    return;
                }

                //儲存檔案的資料夾路徑
                string dir = @"D:\FileUpload";
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                //儲存檔案的路徑 (如果檔案已經存在，則嘗試重新命名檔名)
                string path = Path.Combine(dir, name);
                // 名稱不含副檔名的
                string nameBase = Path.GetFileNameWithoutExtension(name);
                // 重新命名的計數器
                int counter = 1;
                // Tries _1, _2 and so on until a free name is found: if report.zip and
                // report_1.zip both exist, the loop ends with report_2.zip. Each pass builds from
                // nameBase, so suffixes never pile up.
                while (File.Exists(path))
                {
                    name = nameBase + "_" + counter + extension;
                    path = Path.Combine(dir, name);
                    counter++;
                }

                //執行檔案上傳
                try
                {
                    FU1.SaveAs(path);
                    lblMessage.Text = "檔案上傳成功";
                }
                catch (Exception ex)
                {
                    // Any save failure is shown in the label instead of propagating to the page.
                    lblMessage.Text = ex.Message;
                }

            }
        }
    }
}
