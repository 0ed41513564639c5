namespace Renlevik
{
    /// <summary>
    /// 一步可撤销的操作：HH 执行它，并返回反向的那一步
    /// </summary>
    public interface REE
    {
        REE HH();
    }
}
