namespace XManager.Model
{
    /// <summary>
    /// 上传批次：rows uploaded together share a GroupID.
    /// </summary>
    public class UploadInfo : BasicInfo
    {
        public virtual long GroupID { get; set; }
    }
}
