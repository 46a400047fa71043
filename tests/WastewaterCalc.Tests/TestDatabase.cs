using System;
using System.IO;
using Xunit;

// 폼을 여는 테스트가 한 스레드씩 돌도록 병렬 실행을 끕니다.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WastewaterCalc.Tests
{
    /// <summary>테스트마다 새 데이터베이스 파일 (기준 데이터가 채워진 상태)</summary>
    internal static class TestDatabase
    {
        public static WastewaterDBContext Create()
        {
            var context = new WastewaterDBContext(Path.Combine(Path.GetTempPath(), $"wastewater-test-{Guid.NewGuid():N}.sqlite"));
            context.InitializeDatabase();
            return context;
        }
    }
}
