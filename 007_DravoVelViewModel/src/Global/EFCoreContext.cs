/*
 * EF Core context over a SQLite file whose path is given at construction. OnConfiguring builds the
 * connection from that path, and Knowledge exposes the table's rows as KnowledgeRecord.
 */
using Microsoft.EntityFrameworkCore;

namespace DravoVel.ViewModel.Global
{
    /// <summary>
    /// 读取知识库服务的 SQLite 数据库（只读文件夹记录）
    /// </summary>
    public class EFCoreContext : DbContext
    {
        private readonly string _dbFilePath;

        public EFCoreContext(string dbFilePath)
        {
            _dbFilePath = dbFilePath;
        }

        public DbSet<KnowledgeRecord> Knowledge { get; set; }

        public static EFCoreContext GetAINContextContext(string dbFilePath)
        {
            return new EFCoreContext(dbFilePath);
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // The path goes straight into the connection string, so kb.db gives Data Source=kb.db.
            optionsBuilder.UseSqlite($"Data Source={_dbFilePath}");
        }
    }

    /// <summary>
    /// Knowledge 表的一行：文档或文件夹
    /// </summary>
    public class KnowledgeRecord
    {
        public int Id { get; set; }
        public string DocumentName { get; set; }
        public bool IsDirectoryType { get; set; }
    }
}
